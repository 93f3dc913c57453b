using System;
using System.Runtime.InteropServices;

namespace Founder.Brabetra.Impo.Contract
{
    /// <summary>
    /// Sheet work styles, parsed by name from the SheetStyle property.
    /// </summary>
    public enum WorkStyle
    {
        RollWork,
        RollWorkStack,
        RollWorkTumble,
        WorkAndTurn,
        WorkAndTumble,
        Tilling,
        Leporello,
        WORK_ZONEPERFECT
    }

    /// <summary>
    /// Faces an object prints on. The values match VisableSide 1 to 3, which TMark casts into it.
    /// </summary>
    [Flags]
    public enum FaceOption
    {
        NONE = 0,
        FRONT = 1,
        BACK = 2,
        FronAndBack = 3
    }

    /// <summary>
    /// Page edges. The BLEED_ names are the same four edges as the Line names.
    /// </summary>
    [Flags]
    public enum EdgeOption
    {
        LineL = 1,
        LineB = 2,
        LineR = 4,
        LineT = 8,
        ALL = LineL | LineB | LineR | LineT,
        BLEED_LEFT = LineL,
        BLEED_BOTTOM = LineB,
        BLEED_RIGHT = LineR,
        BLEED_TOP = LineT
    }

    public enum ShowTextPosition
    {
        WITHUP,
        WITHDOWN
    }

    public enum BarcodeGenType
    {
        SIMPLE
    }

    /// <summary>
    /// Passed by value to the native GenerateBarCode; the field order is its struct's.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BarCode_Paramater
    {
        public string strText;
        public string strTextShow;
        public bool bShowText;
        public bool bRealShowText;
        public bool bCheckSum;
        public string strFontStyle;
        public float nFontSize;
        public float nTextHeight;
        public ShowTextPosition eShowTextPosition;
        public float nBmpWidth;
        public float nBmpHeight;
        public float fxDpi;
        public float fyDpi;
        public BarcodeGenType barcodeGenType;
    }
}
