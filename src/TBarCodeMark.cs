/*
 * Draws a barcode mark on an imposed sheet by having a native library render a temporary bitmap,
 * which is then placed in the mark's box. TBarCodeMark.OnDraw takes the code text from
 * BarCodeValue plus the template's signature ID. It copies the mark's properties into a
 * BarCodeWrap parameter block and has BarCodeWrap write the bitmap into the job layout folder. It
 * then draws that bitmap and deletes it. The wrap's constructor fills defaults that OnDraw partly
 * overwrites.
 */
using System;
using Founder.Brabetra.Impo.Contract;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;

namespace Founder.Brabetra.Impo
{
    /// <summary>
    /// 佛山瑞丰条码标记
    /// 用于一般文档拼版后的条码生成
    /// </summary>
    public class TBarCodeMark : TMark
    {
        protected string strSurfaceName;
        public TBarCodeMark(ILocalSite Sheet, PlaceObjType TypeID) : base(Sheet, TypeID)
        {

        }

        public TBarCodeMark(TImpose Impose, PlaceObjType TypeID)
            : base(Impose, TypeID)
        {

        }

        /// <summary>
        /// The defaults are a six-digit zero value and Code 128_C, with the text shown above the
        /// bars in Arial at size 3. The value's length also fixes the padded width of every
        /// generated code.
        /// </summary>
        public override void SetDefaults()
        {
            base.SetDefaults();
            Bag.SetStr(PropName.BarCodeValue, "000000");
            Bag.SetStr(PropName.BarCodeType, "Code 128_C");
            Bag.SetBool(PropName.BarCodeShowText, true);
            Bag.SetStr(PropName.Font, "Arial");
            Bag.SetShowTextPosition(PropName.ShowTextPosition, ShowTextPosition.WITHUP);
            Bag.SetFloat(PropName.BarCodeFontSize, 3.0f);
        }

        public override RectangleF LocalBox()
        {
            return new RectangleF(0.0f, 0.0f, Bag.GetFloat(PropName.Width), Bag.GetFloat(PropName.Height));
        }

        
        
        public override void OnDraw(IGenerateAgent g)
        {
            string barCodeID = GetBarCodeID();
            string layoutPath = FSheet.Tpl().State.JobLayOutPath;

            BarCodeWrap wrap = new BarCodeWrap(Bag.GetStr(PropName.BarCodeType));
            wrap.Parameter.strText = barCodeID;
            wrap.Parameter.strTextShow = barCodeID;
            wrap.Parameter.bShowText = Bag.GetBool(PropName.BarCodeShowText);
            wrap.Parameter.strFontStyle = Bag.GetStr(PropName.Font);
            wrap.Parameter.eShowTextPosition = Bag.GetShowTextPosition(PropName.ShowTextPosition);
            wrap.Parameter.nFontSize = Bag.GetFloat(PropName.BarCodeFontSize);
            // Point sizes become pixels at the wrap's horizontal DPI, which the constructor sets
            // to 360. A 72 pt wide mark gives 72 / 72 × 360 = 360 pixels, and the height and text
            // height are scaled by the same fxDpi.
            wrap.Parameter.nBmpWidth = Bag.GetFloat(PropName.Width) / 72 * wrap.Parameter.fxDpi;
            wrap.Parameter.nBmpHeight = Bag.GetFloat(PropName.Height) / 72 * wrap.Parameter.fxDpi;
            wrap.Parameter.nTextHeight = Bag.GetFloat(PropName.BarCodeFontSize) / 72 * wrap.Parameter.fxDpi;
            wrap.Parameter.barcodeGenType = BarcodeGenType.SIMPLE;

            // The bitmap is named after the code text, e.g. 000012.bmp inside the job layout
            // folder.
            string fn = Path.Combine(layoutPath, barCodeID + ".bmp");

            // Without an image there is nothing to place.
            if (!wrap.GenerateBarCodeJpg(fn))
                return;

            float[] bBox = new float[4];
            // LocalRect fills bBox as left, top, right, bottom, and the image goes into the
            // rectangle built from those four values.
            ConvertLocal.LocalRect(this.LocalRect, bBox);
            RectangleF rc = new RectangleF(bBox[0], bBox[1], (bBox[2] - bBox[0]), (bBox[3] - bBox[1]));

            g.DrawImage(fn, rc);
            // The temporary bitmap is removed after DrawImage has been called. A failed delete is
            // ignored, so the draw itself still completes.
            try
            {
                File.Delete(fn);
            }
            catch (Exception)
            {
                //什么都不用做
            }
        }

        
        /// <summary>
        /// Adds the signature ID to the numeric BarCodeValue and left-pads the result with zeros to
        /// the value's original length: "000000" with signature 12 gives "000012". Padding never
        /// shortens, so "999999" plus 5 gives "1000004". A value that is not a whole number makes
        /// Convert.ToInt64 throw.
        /// </summary>
        private string GetBarCodeID()
        {
            long code = Convert.ToInt64(Bag.GetStr(PropName.BarCodeValue));
            return (code + FSheet.Tpl().SignatureID()).ToString().PadLeft(Bag.GetStr(PropName.BarCodeValue).Length, '0');
        }
    }

    /// <summary>
    /// Holds the parameter block and symbology name that are handed to the native GenerateBarCode
    /// export.
    /// </summary>
    public class BarCodeWrap
    {
        
        ///参数
        public BarCode_Paramater Parameter;
        /// <summary>
        /// 构造BarCodeWrap
        /// </summary>
        /// <param name="bcName"></param>
        public BarCodeWrap(string bcName)
        {
            Parameter.nFontSize = 3;
            Parameter.nTextHeight = 15;
            Parameter.strFontStyle = "Arial";
            Parameter.nBmpHeight = 65;
            Parameter.nBmpWidth = 130;
            Parameter.bCheckSum = false;
            Parameter.bShowText = true;
            Parameter.bRealShowText = true;
            Parameter.eShowTextPosition = ShowTextPosition.WITHDOWN;
            Parameter.fxDpi = 360;
            Parameter.fyDpi = 360;

            strBCName = bcName;
            
        }
        [DllImport("BarCodeWrap.dll", EntryPoint = "GenerateBarCode", CallingConvention = CallingConvention.Cdecl)]
        public extern static int GenerateBarCode(string strPath, string strBCName, BarCode_Paramater para);
        /// <summary>
        /// 生成bmp格式的条码
        /// </summary>
        /// <param name="savePath">完全的文件名</param>
        /// <returns></returns>
        public bool GenerateBarCodeJpg(string savePath)
        {
            // Any exception from the native call, including a DLL that cannot be loaded, is turned
            // into false.
            try
            {
                // The native library returns 0 when it has written the bitmap.
                if (BarCodeWrap.GenerateBarCode(savePath, strBCName, Parameter) != 0)
                    return false;
            }
            catch (Exception)
            {

                return false;
            }
            return true ;
           
        }

        private string strBCName = "Code 128_C";
    }
}
