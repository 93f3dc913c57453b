namespace Founder.Brabetra.Impo.Contract
{
    /// <summary>
    /// Kinds of placed objects. Template XML element names parse into these members, so the names
    /// are kept as each loader spells them; every member has its own value.
    /// </summary>
    public enum PlaceObjType
    {
        // Element group children (TGroup) and TImpoLib.EnumMark
        FREE_PAGE, CROSSMARK, CROSSHORNMARK, NUMBERCUT, V_CUT, H_CUT, PERFORATE_CUT, COLOR_BAR_MARK,
        LINE_AREA_MARK, COLOR_MARK, UVBOX_MARK, BARLINE_MARK, BARFRAME_MARK, BARBOX_MARK, COMMENT_MARK,
        BAR_CODE, SIGNATURE_MARK, CENTER_MARK, GUIDE_LINE, CUSTOM_MARK,
        // Registration mark shapes (TRegMark)
        ANTI_CROSS, CIRCLE, CORNER, CROSS, HOLLOW_CIRCLE, SOLID, SQUARE, RECTANGLE, TMARK, HLINE, VLINE,
        // Colour bars (TBarMark)
        PL_GRAYSCALE_BAR, PL_COLOR_BAR, PL_CMYK_BAR, PL_COMBINED_BAR, PL_CMYK0_BAR, PL_AUTO_CMYK_BAR,
        // Plate, paper and page marks (TSheet, TPage)
        TKPlaceFreePage, TKPlaceCenterMark, TKPlaceGuideLine, TkPlaceCustomMark, TKPlaceCentralMark,
        TkPlaceFoldThree, TkPlaceFoldSingle, TKPlaceCross, TKPlaceCropMark,
        // Impose marks (TImpose)
        RegisterCross, RegisterCircle, RegisterSign, RegisterCross2, RegisterCircle2, RegisterSign2,
        RegisterCross3, RegisterCircle3, BlockLine, ScaleMarkCircle, ScaleMarkSign, ShreadFeedMarkVertical,
        ShreadFeedMarkHorz, ShreadFeedMarkOutHorz, VersionControlDVD, VersionControlCTP, TextReference,
        BarCode, Inscription, Custom, CenterLines, CropMark, ThreeFoldMarks, SingleFoldMark, FoldCross,
        // Gutter marks (TGutter)
        ImTarget, Ring, LevelRing, RegPos, PressPos, CartPos, CircleKnifePos, JackPos, LongRing,
        VerticalRing, Register1, SolidSlug, DotSlug, CrossSlug, RectSlug, PlusSlug, FreeTxt, SigStroke,
        CustomMark, CmykDensityScl, FoldSingle, Fold,
        // Pages
        Page, freePageObj
    }

    /// <summary>
    /// Which mark class a sheet or page creates for a type.
    /// </summary>
    public static class PlaceObjTypeExtension
    {
        public static bool IsRegisterMark(this PlaceObjType type)
        {
            return type >= PlaceObjType.ANTI_CROSS && type <= PlaceObjType.VLINE;
        }

        public static bool IsBarcodeMark(this PlaceObjType type)
        {
            return type >= PlaceObjType.PL_GRAYSCALE_BAR && type <= PlaceObjType.PL_AUTO_CMYK_BAR;
        }

        public static bool IsCommentMark(this PlaceObjType type)
        {
            return type == PlaceObjType.COMMENT_MARK;
        }

        public static bool IsBarCodeMark(this PlaceObjType type)
        {
            return type == PlaceObjType.BAR_CODE;
        }

        public static bool IsSignMark(this PlaceObjType type)
        {
            return type == PlaceObjType.SIGNATURE_MARK;
        }
    }
}
