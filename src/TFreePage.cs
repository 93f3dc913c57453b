/*
 * Places one free-standing page on its sheet and builds the matrix that draws the page's content
 * there. TFreePage reads trim size, art margins, anchors, rotation and positions from property
 * bags, and LocalRect widens the trim box by bleed, capped by the art margins. ContentCTM picks
 * front-bag or back-bag placement, fills a PageContent with it and lets that object write the
 * matrix. PageContent keeps the placement as plain fields. CalcMatrix stores the rule that
 * CoreMatrix hands to the parent's Ornament, and CoreMatrix then stacks the rotation about a
 * parent-box corner, the anchor offset, and a shift that moves the content box's first corner onto
 * that offset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Linq;
using Founder.Brabetra.Impo.Contract;

namespace Founder.Brabetra.Impo
{
	public class TFreePage : TPage
	{
		/// <summary>
		/// This is the sheet passed to the constructor. Parent() returns it, so Offset measures the
		/// anchor against this sheet's local box.
		/// </summary>
		protected ILocalSite FSheet;

		public override PlaceObjType TypeID
		{
			get
			{
				return PlaceObjType.freePageObj;
			}
		}
		/// <summary>
		/// FSheet is assigned only after Init returns.
		/// </summary>
		public TFreePage(ILocalSite Sheet)
		{
			this.Init();
			this.FSheet = Sheet;
		}

		public override ILocalSpace Parent()
		{
			return this.FSheet;
		}

		/// <summary>
		/// Returns the trim box grown by bleed on each side. A side's bleed is replaced by that
		/// side's art margin when its EdgeOption flag is set or when the bleed exceeds the margin.
		/// For example, a left bleed of 3 under a margin of 8.5 stays 3, while a left bleed of 10,
		/// or a set BLEED_LEFT flag, gives 8.5.
		/// </summary>
		public override RectangleF LocalRect
		{
			get
			{
				float[] box = new float[4];
				float[] bleed = new float[4];
				float[] artMargin = new float[4];
				RectangleF bleedSize;
				EdgeOption edgeOption = base.State().Bleed(this, out bleedSize);
				bleed[0] = bleedSize.X;
				bleed[1] = bleedSize.Y;
				bleed[2] = bleedSize.Width;
				bleed[3] = bleedSize.Height;
				// Same order as the bleed array: left, bottom, right, top.
				artMargin[0] = this.Bag.GetFloat(PropName.ART_LEFT);
				artMargin[1] = this.Bag.GetFloat(PropName.ART_BOT);
				artMargin[2] = this.Bag.GetFloat(PropName.ART_RIGHT);
				artMargin[3] = this.Bag.GetFloat(PropName.ART_TOP);
				// LocalBox starts at (0, 0), so box[2] and box[3] equal the trim width and height.
				// That is why they are added to the bleed as sizes below.
				ConvertLocal.LocalBox(this.LocalBox(), box);
				if ((edgeOption & EdgeOption.BLEED_LEFT) > 0 || bleed[0] > artMargin[0])
				{
					bleed[0] = artMargin[0];
				}
				if ((edgeOption & EdgeOption.BLEED_BOTTOM) > 0 || bleed[1] > artMargin[1])
				{
					bleed[1] = artMargin[1];
				}
				if ((edgeOption & EdgeOption.BLEED_RIGHT) > 0 || bleed[2] > artMargin[2])
				{
					bleed[2] = artMargin[2];
				}
				if ((edgeOption & EdgeOption.BLEED_TOP) > 0 || bleed[3] > artMargin[3])
				{
					bleed[3] = artMargin[3];
				}
				// For a back face (the state's isBack or the sheet's isVirtualBack), the right
				// bleed shifts x instead of the left one; width and height are the same on both
				// faces. For example, trim width 595 with left bleed 3 and right bleed 8.5 gives x
				// −3 on the front and −8.5 on the back, with width 606.5 on both.
				if (this.State().isBack || this.Sheet().Object().isVirtualBack)
				{
					return new RectangleF(box[0] - bleed[2], box[1] - bleed[1], box[2] + bleed[0] + bleed[2], box[3] + bleed[1] + bleed[3]);
				}
				return new RectangleF(box[0] - bleed[0], box[1] - bleed[1], box[2] + bleed[0] + bleed[2], box[3] + bleed[1] + bleed[3]);
			}
		}

		/// <summary>
		/// Returns the page-local trim box with its origin at (0, 0) and its size from PageSize. It
		/// excludes bleed, which LocalRect adds.
		/// </summary>
		public override RectangleF LocalBox()
		{
			return new RectangleF(0f, 0f, this.PageSize.Width, this.PageSize.Height);
		}

		/// <summary>
		/// Returns 0 for every free page, as Row does too.
		/// </summary>
		public override int Column
		{
			get
			{
				return 0;
			}
		}

        public override int Row
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Takes the trim width and height straight from the shared Bag; SetDefaults fills them
        /// with 595 by 842.
        /// </summary>
        public override SizeF PageSize
        {
            get
            {
                return new SizeF(this.Bag.GetFloat(PropName.TrimBox_width), this.Bag.GetFloat(PropName.TrimBox_height));
            }
        }

		/// <summary>
		/// Reads TPLRotation from the shared Bag. ContentCTM instead reads rotation from the front
		/// or back page bag.
		/// </summary>
		public override float Rotation()
		{
            return this.Bag.GetRotation(PropName.TPLRotation);
		}

		/// <summary>
		/// Starts from the bag's XPosition and YPosition. ConvertLocal.Offset then adjusts both
		/// using AnchorPoint and TPLAnchorPoint, measured against the parent sheet's box and this
		/// page's box.
		/// </summary>
		public override  void Offset(out float x, out float y)
		{
			x = this.Bag.GetFloat(PropName.XPosition);
			y = this.Bag.GetFloat(PropName.YPosition);
            ConvertLocal.Offset(this.Bag.GetAnchorPoint(PropName.AnchorPoint), this.Bag.GetAnchorPoint(PropName.TPLAnchorPoint), this.Parent().LocalBox(), this.LocalBox(), ref x, ref y);
		}

		/// <summary>
		/// The cast keeps the VisableSide number, so FRONT, BACK and FRONT_AND_BACK arrive as
		/// FaceOption values 1, 2 and 3.
		/// </summary>
		public override FaceOption OnFace
		{
			get
			{
                return (FaceOption)this.Bag.GetVisableSide(PropName.TPLFaceOption);
			}
		}
        /// <summary>
        /// Fills a PageContent whose parent is this page with anchor, rotation, position, page box,
        /// scale and offset, then lets it write the content transform into mt.
        /// </summary>
        public override void ContentCTM(Matrix mt)
        {
            PageContent pc = new PageContent(this);
            // sheetBox is filled from this page's own LocalBox, so sheetBox[2] and sheetBox[3] are
            // the trim width and height.
            float[] sheetBox = new float[4];
            ConvertLocal.LocalBox(this.LocalBox(), sheetBox);
            int anchorPoint;
            float pageX;
            float pageY;
            // isBack comes from the run state. A sheet marked isVirtualBack also takes the
            // back-page values.
            bool isBack = base.State().isBack;
            if (isBack || base.Sheet().Object().isVirtualBack)
            {
                //反面纸张需要微处理，找到与正面镜像对应的反面位置
                anchorPoint = (int)this.BackPageBag.GetAnchorPoint(PropName.TPLAnchorPoint);
                pc.Rotate = this.BackPageBag.GetRotation(PropName.TPLRotation);
                pageX = this.BackPageBag.GetFloat(PropName.XPosition);
                pageY = this.BackPageBag.GetFloat(PropName.YPosition);
            }
            else
            {
                anchorPoint = (int)this.FrontPageBag.GetAnchorPoint(PropName.TPLAnchorPoint);
                pc.Rotate = this.FrontPageBag.GetRotation(PropName.TPLRotation);
                pageX = this.FrontPageBag.GetFloat(PropName.XPosition);
                pageY = this.FrontPageBag.GetFloat(PropName.YPosition);
            }

            pc.IsZoomToFit = this.IsZoomToFit;
            // The scale is derived from the chosen rotation, anchor and position. It is always
            // passed to pc, but it changes pc.Box below only when IsZoomToFit is set.
            pc.PageScaleXY = this.GetPageScaleXY(pc.Rotate, anchorPoint, pageX, pageY);
            
            // PageContent.Offset reads X and Y for CENTER, for the x of CENTER_LEFT and
            // BOTTOM_LEFT, and for the y of BOTTOM_LEFT and BOTTOM_CENTER. Its other cases, and
            // all of ZoomToFitOffset, read OriginX and OriginY.
            pc.Pos = anchorPoint;
            pc.OriginX = pageX;
            pc.OriginY = pageY;
            // Only the CENTER anchor centres the page on the sheet.
            pc.Center = (anchorPoint == (int)ReferencePoint.CENTER);
            // PageContent.LocalBox reads pc.Box as corners [x0, y0, x1, y1]. This replaces the
            // page box copied in by the PageContent constructor.
            ConvertLocal.PageBBox(this.State().PageBBox(this), pc.Box);//单页版式缩放矩形
            // Zoom to fit scales the box about its (Box[0], Box[1]) corner. For example, [10, 20,
            // 110, 220] with scale 0.5 becomes [10, 20, 60, 120].
            if (this.IsZoomToFit)
            {
                pc.Box[2] = pc.Box[0] + (pc.Box[2] - pc.Box[0]) * pc.PageScaleXY;
                pc.Box[3] = pc.Box[1] + (pc.Box[3] - pc.Box[1]) * pc.PageScaleXY;
            }
            // The state's page offset is stored apart from the anchor. PageContent.Ornament adds
            // it as a translation whatever the anchor is.
            PointF pageOffset = this.State().PageOffset(this);
            pc.OffsetX = pageOffset.X;
            pc.OffsetY = pageOffset.Y;
            // Top and right anchors measure the position inward from the far sheet edge, and
            // centre anchors ignore that axis.
            switch (anchorPoint)
            {
                case (int)ReferencePoint.TOP_LEFT:
                    pc.X = pageX;
                    // For example, page height 842, pageY 10 and Box[3] 400 give Y = 842 − 10 −
                    // 400 = 432.
                    pc.Y = sheetBox[3] - pageY - pc.Box[3];
                    break;
                case (int)ReferencePoint.TOP_CENTER:
                    // For example, sheetBox[2] 595 and Box[2] 300 give X = 297.5 − 150 = 147.5.
                    pc.X = sheetBox[2] / 2f - pc.Box[2] / 2f;
                    pc.Y = sheetBox[3] - pageY - pc.Box[3];
                    break;
                case (int)ReferencePoint.TOP_RIGHT:
                    pc.X = sheetBox[2] - pageX - pc.Box[2];
                    pc.Y = sheetBox[3] - pageY - pc.Box[3];
                    break;
                case (int)ReferencePoint.CENTER_LEFT:
                    pc.X = pageX;
                    pc.Y = sheetBox[3] / 2f - pc.Box[3] / 2f;
                    break;
                // For CENTER, X and Y stay as a shift from the centred spot, because
                // PageContent.Offset adds them to its centring term.
                case (int)ReferencePoint.CENTER:
                    pc.X = pageX;
                    pc.Y = pageY;
                    pc.Center = true;
                    break;
                case (int)ReferencePoint.CENTER_RIGHT:
                    pc.X = sheetBox[2] - pageX - pc.Box[2];
                    pc.Y = sheetBox[3] / 2f - pc.Box[3] / 2f;
                    break;
                case (int)ReferencePoint.BOTTOM_LEFT:
                    pc.X = pageX;
                    pc.Y = pageY;
                    break;
                case (int)ReferencePoint.BOTTOM_CENTER:
                    pc.X = sheetBox[2] / 2f - pc.Box[2] / 2f;
                    pc.Y = pageY;
                    break;
                case (int)ReferencePoint.BOTTOM_RIGHT:
                    pc.X = sheetBox[2] - pageX - pc.Box[2];
                    pc.Y = pageY;
                    break;
            }
            // CalcMatrix records this page's Rule() before handing off to the base calculation.
            pc.CalcMatrix(mt, this.Rule());
        }
        /// <summary>
        /// Gives the front and back page bags page orders 1 and 2 and rotation R0. The shared Bag
        /// gets bottom-left anchors, zero position, printing turned on, both faces, the trim size
        /// and the art margins.
        /// </summary>
        public override void SetDefaults()
        {
            this.FrontPageBag.SetInt(PropName.TPLPageOrder, 1);//这里默认为正面，有版式会给修正
            this.BackPageBag.SetInt(PropName.TPLPageOrder, 2);
            this.FrontPageBag.SetRotation(PropName.TPLRotation, Founder.Brabetra.Impo.Contract.Rotation.R0);
            this.BackPageBag.SetRotation(PropName.TPLRotation, Founder.Brabetra.Impo.Contract.Rotation.R0);
            this.Bag.SetAnchorPoint(PropName.TPLAnchorPoint,ReferencePoint.BOTTOM_LEFT);
            this.Bag.SetBool(PropName.IsPrintTPL, true);
            this.FrontPageBag.SetFloat(PropName.XPosition, 0f);
            this.FrontPageBag.SetFloat(PropName.YPosition, 0f);
            this.Bag.SetVisableSide(PropName.TPLFaceOption, VisableSide.FRONT_AND_BACK);
            this.Bag.SetFloat(PropName.XPosition, 0f);
            this.Bag.SetFloat(PropName.YPosition, 0f);
            this.Bag.SetFloat(PropName.TrimBox_width, 595f);
            this.Bag.SetFloat(PropName.TrimBox_height, 842f);
            // Only the left and right art margins get defaults here. LocalRect reads the top and
            // bottom margins from whatever the bag already holds.
            this.Bag.SetFloat(PropName.ART_LEFT, 8.503937f); //8.503937f stands for 3 mm
            this.Bag.SetFloat(PropName.ART_RIGHT, 8.503937f); //8.503937f stands for 3 mm
            this.Bag.SetAnchorPoint(PropName.AnchorPoint,ReferencePoint.BOTTOM_LEFT);
            this.Bag.SetAnchorPoint(PropName.TPLAnchorPoint,ReferencePoint.BOTTOM_LEFT);
        }

    }

    /// <summary>
    /// Local space for a page's content inside its page. It keeps the placement as plain fields and
    /// turns them into a matrix through Ornament, Offset, ZoomToFitOffset and CoreMatrix.
    /// </summary>
    internal class PageContent : ILocalSpace
    {
        #region private members
        private int _pos;
        private float _offx;
        private float _offy;
        private float _rotate;
        private float _x;
        private float _y;
        private bool _center;
        private bool _lockOrg;
        /// <summary>
        /// These hold the raw page position. Offset, ZoomToFitOffset and Ornament each read them
        /// differently per anchor.
        /// </summary>
        private float _originx;
        private float _originy;
        private ILocalSpace _parent;
        private ILocalSpaceRule _rule;
        /// <summary>
        /// _box starts as the parent's local box and is read as corners [x0, y0, x1, y1]. The Box
        /// setter replaces the whole array.
        /// </summary>
        private float[] _box = new float[4];
        #endregion

        /// <summary>
        /// Defaults are centred, origin locked, CENTER anchor, no offset, no rotation, and the
        /// parent's box as its own box. ContentCTM overrides Center but leaves LockOrg true, so
        /// Ornament takes its asymmetric branch and CoreMatrix skips the parent's Ornament.
        /// </summary>
        public PageContent(ILocalSpace parent)
        {
            ConvertLocal.LocalBox(parent.LocalBox(), _box);
            _offx = _offy = 0f;

            _parent = parent;
            _x = _y = 0f;
            _rotate = 0f;
            _center = _lockOrg = true;
            _originx = _originy = 0f;
            this._pos = (int)ReferencePoint.CENTER;
        }

        public float X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
            }
        }
        public float Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }
        public float OffsetX
        {
            get
            {
                return _offx;
            }
            set
            {
                _offx = value;
            }
        }
        public float OffsetY
        {
            get
            {
                return _offy;
            }
            set
            {
                _offy = value;
            }
        }
        public float OriginX
        {
            get
            {
                return _originx;
            }
            set
            {
                _originx = value;
            }
        }
        public float OriginY
        {
            get
            {
                return _originy;
            }
            set
            {
                _originy = value;
            }
        }
        public bool Center
        {
            get
            {
                return _center;
            }
            set
            {
                _center = value;
            }
        }
        public bool LockOrg
        {
            get
            {
                return _lockOrg;
            }
            set
            {
                _lockOrg = value;
            }
        }
        /// <summary>
        /// Returns the live array, so ContentCTM writes the page box into it directly.
        /// </summary>
        public float[] Box
        {
            get
            {
                return _box;
            }
            set
            {
                _box = value;
            }
        }

        /// <summary>
        /// Holds a ReferencePoint as an int. A value outside the enum makes Offset and
        /// ZoomToFitOffset return (0, 0) and makes Ornament skip the anchor shift.
        /// </summary>
        public int Pos
        {
            get
            {
                return _pos;
            }
            set
            {
                _pos = value;
            }
        }

        /// <summary>
        /// Rotation is in degrees. CoreMatrix picks a pivot corner only for 0, 90, 180 and 270.
        /// </summary>
        public float Rotate
        {
            get
            {
                return _rotate;
            }
            set
            {
                _rotate = value;
            }
        }

        public bool IsZoomToFit { get; set; }

        /// <summary>
        /// Uniform scale that Ornament applies when IsZoomToFit is true; ContentCTM also applies it
        /// to Box.
        /// </summary>
        public float PageScaleXY { get; set; }

        public override ILocalSpace Parent()
        {
            return _parent;
        }

        public override float Rotation()
        {
            return _rotate;
        }

        public override ReferencePoint ElementAnchorPoint
        {
            get
            {
                return (ReferencePoint)this.Pos;
            }
        }

        public override RectangleF LocalBox()
        {
            // Turns the corners into a RectangleF; for example, [10, 20, 60, 120] gives (10, 20,
            // 50, 100).
            return new RectangleF(_box[0], _box[1], _box[2] - _box[0], _box[3] - _box[1]);
        }

        /// <summary>
        /// If Center or LockOrg is set, the asymmetric ornament is used; otherwise the symmetric
        /// one is. Either way, the page offset follows.
        /// </summary>
        public override void Ornament(Matrix mt, ILocalSpaceRule rule)
        {
            if (_center || _lockOrg)
            {
                OrnamentAsymmetry(mt, rule);
                mt.Translate(_offx, _offy);
            }
            else
            {
                OrnamentSymmetry(mt, rule);
                mt.Translate(_offx, _offy);
            }

            // Matrix operations prepend by default, so the shift below acts on points before the
            // scale. The shift is therefore in unscaled units and ends up multiplied by
            // PageScaleXY.
            if (IsZoomToFit)
            {
                mt.Scale(this.PageScaleXY, this.PageScaleXY);
                float offsetx = 0f;
                float offsety = 0f;
                // On a corner or edge axis, a negative origin becomes a positive shift of the same
                // size and a positive origin gives none; a centred axis shifts by half the origin.
                // For example, BOTTOM_LEFT with origin (−20, 15) shifts by (20, 0), and CENTER
                // with (30, −10) shifts by (15, −5).
                switch (this._pos)
                {
                    case (int)ReferencePoint.TOP_LEFT:
                        {
                            if (_originx < 0)
                            {
                                offsetx = -1 * _originx;
                            }
                            if (_originy < 0)
                            {
                                offsety = -1 * _originy;
                            }
                            break;
                        }
                    case (int)ReferencePoint.TOP_CENTER:
                        {
                            offsetx = _originx / 2;
                            if (_originy < 0)
                            {
                                offsety = -1 * _originy;
                            }
                            break;
                        }
                    case (int)ReferencePoint.TOP_RIGHT:
                        {
                            if (_originx < 0)
                            {
                                offsetx = -1 * _originx;
                            }
                            if (_originy < 0)
                            {
                                offsety = -1 * _originy;
                            }
                            break;
                        }
                    case (int)ReferencePoint.CENTER_LEFT:
                        {
                            if (_originx < 0)
                            {
                                offsetx = -1 * _originx;
                            }
                            offsety = _originy / 2;
                            break;
                        }
                    case (int)ReferencePoint.CENTER:
                        {
                            offsetx = _originx / 2;
                            offsety = _originy / 2;
                            break;
                        }
                    case (int)ReferencePoint.CENTER_RIGHT:
                        {
                            if (_originx < 0)
                            {
                                offsetx = -1 * _originx;
                            }
                            offsety = _originy / 2;
                            break;
                        }
                    case (int)ReferencePoint.BOTTOM_LEFT:
                        {
                            if (_originx < 0)
                            {
                                offsetx = -1 * _originx;
                            }
                            if (_originy < 0)
                            {
                                offsety = -1 * _originy;
                            }
                            break;
                        }
                    case (int)ReferencePoint.BOTTOM_CENTER:
                        {
                            offsetx = _originx / 2;
                            if (_originy < 0)
                            {
                                offsety = -1 * _originy;
                            }
                            break;
                        }
                    case (int)ReferencePoint.BOTTOM_RIGHT:
                        {
                            if (_originx < 0)
                            {
                                offsetx = -1 * _originx;
                            }
                            if (_originy < 0)
                            {
                                offsety = -1 * _originy;
                            }
                            break;
                        }
                }
                mt.Translate(offsetx, offsety);
            }
            
        }

        /// <summary>
        /// Stores the rule for CoreMatrix, which passes it to the parent's Ornament when LockOrg is
        /// false.
        /// </summary>
        public override void CalcMatrix(Matrix mt, ILocalSpaceRule rule)
        {
            _rule = rule;
            base.CalcMatrix(mt, rule);
        }

        /// <summary>
        /// Gives where the content box's first corner (Box[0], Box[1]) is placed, measured in the
        /// parent's box turned by this content's rotation.
        /// </summary>
        public override void Offset(out float x, out float y)
        {
            float[] box = new float[4];
            float width;
            float height;
            Matrix matrix = new Matrix();
            ConvertLocal.LocalBox(LocalBox(), box);
            width = box[2] - box[0];
            height = box[3] - box[1];
            ConvertLocal.LocalBox(Parent().LocalBox(), box);
            // box is the parent's box passed through a matrix rotated by Rotation(). box[2] and
            // box[3] then serve as the available width and height.
            RotateRect(matrix, box, Rotation());
            ILocalSpace.TransRect(matrix, box);
            matrix.Dispose();
            // For example, an available 595 by 842, content of 300 by 400, and X and Y of 0 give
            // (147.5, 221).
            if (_center)
            {
                x = (box[2] - width) / 2f + _x;
                y = (box[3] - height) / 2f + _y;
                return;
            }
            // CENTER is not listed here because Center handles it. Any other value falls through
            // to (0, 0).
            switch (_pos)
            {
                case (int)ReferencePoint.TOP_LEFT:
                    {
                        x = _originx;
                        // The top edge sits originy below the top. For example, available 842,
                        // height 400 and originy 10 give y = 432.
                        y = box[3] - height - _originy;
                        return;
                    }
                case (int)ReferencePoint.TOP_CENTER:
                    {
                        x = (box[2] - width) / 2f + _originx;
                        y = box[3] - height - _originy;
                        return;
                    }
                case (int)ReferencePoint.TOP_RIGHT:
                    {
                        x = box[2] - width - _originx;
                        y = box[3] - height - _originy;
                        return;
                    }
                // The x here, and the BOTTOM_LEFT and BOTTOM_CENTER values, read X and Y.
                // ContentCTM sets these to pageX and pageY for those anchors, so they equal the
                // origins.
                case (int)ReferencePoint.CENTER_LEFT:
                    {
                        x = _x;
                        y = (box[3] - height) / 2f + _originy;
                        return;
                    }
                case (int)ReferencePoint.CENTER_RIGHT:
                    {
                        x = box[2] - width - _originx;
                        y = (box[3] - height) / 2f + _originy;
                        return;
                    }
                case (int)ReferencePoint.BOTTOM_LEFT:
                    {
                        x = _x;
                        y = _y;
                        return;
                    }
                case (int)ReferencePoint.BOTTOM_CENTER:
                    {
                        x = (box[2] - width) / 2f + _originx;
                        y = _y;
                        return;
                    }
                case (int)ReferencePoint.BOTTOM_RIGHT:
                    {
                        // The right edge sits originx in from the right. For example, available
                        // 595, width 300 and originx 20 give x = 275.
                        x = box[2] - width - _originx;
                        y = _originy;
                        return;
                    }
            }

            x = 0f;
            y = 0f;
        }
        /// <summary>
        /// Gives the same placement as Offset but reads only the origins. Under zoom to fit, a
        /// non-centred layout drops a negative origin to 0 here, while Ornament's zoom branch
        /// translates by that origin's negation.
        /// </summary>
        public void ZoomToFitOffset(out float x, out float y)
        {
            float[] box = new float[4];
            float width;
            float height;
            Matrix matrix = new Matrix();
            ConvertLocal.LocalBox(LocalBox(), box);
            width = box[2] - box[0];
            height = box[3] - box[1];
            ConvertLocal.LocalBox(Parent().LocalBox(), box);
            RotateRect(matrix, box, Rotation());
            ILocalSpace.TransRect(matrix, box);
            matrix.Dispose();
            float outXoffset = this._originx;
            float outYoffset = this._originy;
            if (_center)
            {
                // (available − size − originx)/2 + originx equals (available − size + originx)/2,
                // so only half the origin moves the page. For example, 595, 300 and originx 20
                // give 157.5.
                x = (box[2] - width - outXoffset) / 2f + outXoffset;
                y = (box[3] - height - outYoffset) / 2f + _originy;
                return;
            }
            else
            {
                // The clamp applies only while IsZoomToFit is true, and CoreMatrix calls this
                // method only in that case.
                if (IsZoomToFit)
                {
                    if (_originx < 0)
                    {
                        outXoffset = 0;
                    }
                    if (_originy < 0)
                    {
                        outYoffset = 0;
                    }
                }
            }
            switch (_pos)
            {
                case (int)ReferencePoint.TOP_LEFT:
                    {
                        x = outXoffset;
                        y = box[3] - height - outYoffset;
                        return;
                    }
                case (int)ReferencePoint.TOP_CENTER:
                    {
                        x = (box[2] - width-outXoffset) / 2f + outXoffset;
                        y = box[3] - height - outYoffset;
                        return;
                    }
                case (int)ReferencePoint.TOP_RIGHT:
                    {
                        x = box[2] - width - outXoffset;
                        y = box[3] - height - outYoffset;
                        return;
                    }
                case (int)ReferencePoint.CENTER_LEFT:
                    {
                        x = outXoffset;
                        // This adds _originy rather than the clamped value, so a negative originy
                        // still lowers the page. For example, 842, 400 and originy −10 give (842 −
                        // 400 − 0)/2 − 10 = 211.
                        y = (box[3] - height-outYoffset) / 2f + _originy;
                        return;
                    }
                case (int)ReferencePoint.CENTER_RIGHT:
                    {
                        x = box[2] - width - outXoffset;
                        y = (box[3] - height-outYoffset) / 2f + _originy;
                        return;
                    }
                case (int)ReferencePoint.BOTTOM_LEFT:
                    {
                        x = outXoffset;
                        y = outYoffset;
                        return;
                    }
                case (int)ReferencePoint.BOTTOM_CENTER:
                    {
                        x = (box[2] - width-outXoffset) / 2f + outXoffset;
                        y = outYoffset;
                        return;
                    }
                case (int)ReferencePoint.BOTTOM_RIGHT:
                    {
                        x = box[2] - width - outXoffset;
                        y = outYoffset;
                        return;
                    }
            }

            x = 0f;
            y = 0f;
        }
        /// <summary>
        /// Builds the content transform. Because operations prepend, the last call here acts on
        /// points first: subtract the box corner, add the anchor offset, add the pivot, rotate
        /// about the pivot, then apply any parent ornament.
        /// </summary>
        public override void CoreMatrix(Matrix mt)
        {
            if (!_lockOrg)
            {
                Parent().Ornament(mt, _rule);
            }
            float rot = Rotation();
            float[] box = new float[4];
            float x = 0f;
            float y = 0f;
            ConvertLocal.LocalBox(Parent().LocalBox(), box);
            // The cast truncates, so 90.5 counts as 90 here while RotateAt still turns by 90.5.
            // Angles other than these four leave the pivot at (0, 0).
            switch ((int)rot)
            {
                case 0:
                    {
                        x = box[0];
                        y = box[1];
                        break;
                    }
                case 90:
                    {
                        x = box[2];
                        y = box[1];
                        break;
                    }
                case 180:
                    {
                        x = box[2];
                        y = box[3];
                        break;
                    }
                case 270:
                    {
                        x = box[0];
                        y = box[3];
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            // Applied to points as translate then rotate, this maps a content point p to c + R·p,
            // where c is the pivot corner. The content's origin therefore lands on that corner.
            mt.RotateAt(rot, new PointF(x, y));
            mt.Translate(x, y);
            if (IsZoomToFit)
            {
                ZoomToFitOffset(out x, out y);
            }
            else
            {
                Offset(out x, out y);
            }
            mt.Translate(x, y);
            // Moving the content box's first corner to the origin before the offset means the
            // offset places that corner, whatever the box's origin is.
            ConvertLocal.LocalBox(LocalBox(), box);
            mt.Translate(-box[0], -box[1]);
        }
    }
}
