namespace Founder.Brabetra.Impo.Contract
{
    /// <summary>
    /// Property keys. PropBag keys on the member's name, which is also the attribute name in the
    /// template XML, so the names are kept exactly as the classes spell them.
    /// </summary>
    public enum PropName
    {
        // TMark and its marks
        X, Y, WIDTH, HEIGHT, LENGTH, MARK_ROTATION, VisableSide, COLOR_TYPE, IN_SHEET, KEEP,
        MARK_GLOBAL_ANCHOR_POINT, MARK_ELEMENT_ANCHOR_POINT, INVISABLE_FLAG, LINE_WIDTH_E, MARK_COLOR,
        // TGroup
        ANGLE, ANCHOR_POINT, PARENT_ANCHOR_POINT, X_OFFSET, Y_OFFSET, ELEMENT_WIDTH, ELEMENT_HEIGH,
        // TSheet
        SheetStyle, SheetName, SheetWidth, SheetHeight, PlateWidth, PlateHeight, SheetOffsetX,
        SheetOffsetY, SheetReferencePoint, PlateElementAnchorPoint, SheetRotation, Name, NAME,
        // TImpose
        Rotation, AnchorPoint, ReferencePoint, PartWidth, PartHeight, Width, Height, V, H,
        // TGutter
        MarginT, MarginB, MarginL, MarginR, OffsetX, OffsetY, OffAnchor, PageRefPoint, WhiteSubstrateAnd,
        // TPage, TImpoPage
        PageTemplateNo, PART, Side, RotateS, IsZoomToFit, PageW, PageH, BleedExtL, BleedExtR,
        BleedExtT, BleedExtB,
        // TFreePage
        TPLPageOrder, TPLRotation, TPLAnchorPoint, TPLFaceOption, IsPrintTPL, XPosition, YPosition,
        TrimBox_width, TrimBox_height, ART_LEFT, ART_RIGHT, ART_TOP, ART_BOT,
        // TCropMark, TFoldCross
        Visible, LineWidth, MarkOffset, IsCMYK, LeftTopLine, RightTopLine, LeftBottomLine,
        RightBottomLine, InculdeBleed, PageWidth, PageHeight, CrossSize,
        // TBarMark
        PROP_COLOR, PROP_BARWIDTH, PROP_AUTO, PROP_TOKEN, PROP_LONG, PROP_BARLENGTH, PROP_COLOR_CYAN,
        PROP_COLOR_MAGENTA, PROP_COLOR_YELLOW, PROP_COLOR_BLACK, PROP_SHOWNAME, PROP_SHOWBAR,
        // TCommentMark
        CommentTxt, Part, Whirl, FrontBack, OnlyInFirstSheet, InitialNo, FontStyle, Color, ShowPartName,
        Sequential, BindSigMarkName, IsFrontBack, BHorizontal, EnableChinese, PartName, BIsShow, Font,
        FontIsBlack, IsRevert,
        // TSigMark
        BWKIND, VERT, WIDTH2, DIRECTION, STEP, RESOLVE, STEPHID2, NAMLABEL, INITIALNO,
        HIDENCTRL, JOBNAME2, TXTTEMPLET, JOBNAME, COLOR_VALUE, SHAPE, STYLE, SEQUENTIAL, ALTERNATE,
        FONTNAME, FONTSTYLE, ROTATION, REVERSE, FRONTSIDE, TIME_LEFTON, TIME_RIGHTON, DATEON,
        // TBarCodeMark
        BarCodeValue, BarCodeType, BarCodeShowText, ShowTextPosition, BarCodeFontSize,
        // TCenterMark, TCentralMark
        RadiusX, RadiusY, Enable, LineLength,
        // TCustomMark
        SingleSheet, SheetW, LmVerFlip, LmHorFlip, HorMirroring, VertFlip, MarkName,
        // TFoldSingleMark, TFoldThreeMark, TGuideLine
        GUIDEWIDTH, GUIDEWIDTH2, GUIDEON, FOLDCYAN, FOLD_MAGEN, STANDWIDTH, STANDPOS, STANDON, VERT2,
        GUIDECYAN, GUIDEMAG, GUIDEYELW, GUIDEBLAC, SIDEODD
    }
}
