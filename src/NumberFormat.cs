/*
 * Writes a number of up to three digits as Chinese digit characters into a caller buffer and ends
 * it with '\0'; the buffer needs room for four characters.
 */
namespace Founder.Brabetra.Impo
{
    public static class NumberFormat
    {
        ////求数字的中文表示，num 为要转换的数字（只取后三位），结果以 '\0' 结尾写入 lpszChinese
        public static void NumberToChinese(uint num, char[] lpszChinese)
        {
            char[] szChinese = "零一二三四五六七八九十".ToCharArray();
            // Values 0 to 10 map straight to one table entry, e.g. 7 gives 七 and 10 gives 十.
            if (num <= 10)
            {
                lpszChinese[0] = szChinese[num]; lpszChinese[1] = '\0';
                return;
            }

            // Above 10 only the last three digits count: 1005 becomes 5 and gives 五.
            num = num % 1000;
            int uiHundreds = (int)num / 100; num = num % 100;
            int uiTens = (int)num / 10;//取出十位上的数
            int uiUnits = (int)num % 10;//取出个位上的数
            int nPos = 0;
            // With a hundreds digit each digit is written in place, a zero as the full-width '０':
            // 305 gives 三０五 and 120 gives 一二０.
            if (uiHundreds != 0)
            {//当百位上有数
                lpszChinese[nPos] = szChinese[uiHundreds]; nPos++;
                if (uiTens == 0)
                {
                    lpszChinese[nPos] = '０'; nPos++;
                }
                else
                { //十位上不为0把该数放入十位上 
                    lpszChinese[nPos] = szChinese[uiTens]; nPos++;
                }
                if (uiUnits == 0)
                {
                    lpszChinese[nPos] = '０'; nPos++;
                }
                else
                { //个位上不为0把该数放入个位上
                    lpszChinese[nPos] = szChinese[uiUnits]; nPos++;
                }

                lpszChinese[nPos] = '\0';
                return;
            }
            // Below 100 no hundreds digit is present, so a zero tens digit writes nothing; a one
            // writes just 十 (15 gives 十五), and others write the digit plus 十 (23 gives 二十三, 40
            // gives 四十).
            if (uiTens == 0)
            { //十位为0
                if (uiHundreds != 0 && uiUnits != 0)
                {
                    lpszChinese[nPos] = '零'; nPos++;
                }
            }
            else if (uiTens == 1 && uiHundreds == 0)
            { //否则若十位上为1
                lpszChinese[nPos] = '十'; nPos++;
            }
            else
            {
                lpszChinese[nPos] = szChinese[uiTens]; nPos++;
                lpszChinese[nPos] = '十'; nPos++;
                //否则把十位上的数转化为对应的中文字符放入缓冲区
            }

            if (uiUnits != 0)
            {  //个位上不为0，则把该数放入个位上
                lpszChinese[nPos] = szChinese[uiUnits]; nPos++;
            }
            else if (uiHundreds == 0 && uiTens == 0)
            {
                // Only a value that became 0, such as 1000, reaches this and gives 零.
                lpszChinese[nPos] = '零'; nPos++;
            }
            lpszChinese[nPos] = '\0';
        }
    }
}
