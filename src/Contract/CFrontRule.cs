/*
 * Declares the layout enums used across the imposition code, the ILocalSpaceRule contract and the
 * base rule CFrontRule. Every method of CFrontRule leaves the matrix unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo.Contract
{
	public enum Orientation
	{
		HORIZONTAL,
		VERTICAL
	}
	public enum Direction
	{
		UP,
		DOWN,
		LEFT,
		RIGHT
	}
	public enum GutterPosition
	{
		LEFT,
		RIGHT,
		CENTER,
		TOP,
		BOTTOM
	}
	public enum GutterType
	{
		ROW,
		ROW_TOP,
		ROW_BOTTOM,
		COLUMN,
		COLUMN_LEFT,
		COLUMN_RIGHT
	}
	public enum GuidePunchSide
	{
		LEFT,
		RIGHT,
		TOP,
		BOTTOM
	}
	/// <summary>
	/// PageContent and TFreePage switch on these values as ints, so the order matters: CENTER is 4
	/// and is PageContent's default anchor.
	/// </summary>
	public enum ReferencePoint
	{
		TOP_LEFT,
		TOP_CENTER,
		TOP_RIGHT,
		CENTER_LEFT,
		CENTER,
		CENTER_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT
	}
	/// <summary>
	/// The values are degrees. PageContent.CoreMatrix switches on 0, 90, 180 and 270 to pick its
	/// rotation pivot.
	/// </summary>
	public enum Rotation
	{
		R0 = 0,
		R90 = 90,
		R180 = 180,
		R270 = 270
	}
	/// <summary>
	/// Numbering starts at 1, so FRONT_AND_BACK is 3. TFreePage casts these numbers directly to
	/// FaceOption.
	/// </summary>
	public enum VisableSide
	{
		FRONT = 1,
		BACK,
		FRONT_AND_BACK
	}
	public enum Style
	{
		Negative,
		Positive
	}
	public enum Shape
	{
		Rectangle,
		Circle
	}
	public enum LockState
	{
		NOT_LOCKED,
		LOCKED,
		FROZEN
	}

    /// <summary>
    /// Every method is empty, so this rule maps nothing. Derived rules override only the mappings
    /// they change.
    /// </summary>
    public class CFrontRule : ILocalSpaceRule
    {
        public virtual void MapSymmetry(Matrix mt, float x, float y)
        {
        }
        public virtual void MapAsymmetry(Matrix mt)
        {
        }
        public virtual void MapAsymmetry(Matrix mt, RectangleF BBox)
        {
        }
        public virtual void MapSheet(Matrix mt, RectangleF BBox)
        {
        }
    }

    public interface ISheetInner
    {
        ISheet OwnerSheet();

        TSheet Object();

        ILocalSite Site();

        IRunState State();

        ILocalSpaceRule BackRule();

        ILocalSpaceRule SpaceRule();
    }

    /// <summary>
    /// Each method changes the given matrix in place and returns nothing.
    /// </summary>
    public interface ILocalSpaceRule
    {
        void MapSymmetry(Matrix mt, float x, float y);
        void MapAsymmetry(Matrix mt);
        void MapAsymmetry(Matrix mt, RectangleF BBox);
        void MapSheet(Matrix mt, RectangleF BBox);
    }
}
