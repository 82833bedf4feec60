using System;
using Xamarin.Forms;
namespace CashCalC_Plus
{
    public class FinancialTools : ContentPage
    {
        public FinancialTools()
		{
        }

        /// <summary>
        /// The amount is cut from the right into the last three digits (hundreds, tens, units), then
        /// two-digit groups: thousands, lakhs, crores, then billions. Example: 123456 gives 456,
        /// thousands 23, lakhs 1 and zero for the rest. Only the lowest two digits of what is left
        /// after four divisions are used for billions.
        /// </summary>
        public static string GetAmountinWords(long amount)
        {
            long num = amount;
            // The last group is in the range 0..999, each other group in 0..99, for non-negative input.
            int belowThousand, thousands, lakhs, crores, last_2_digits_from_left_side;
            string str = "", str1 = "";

            belowThousand = (int)(num % 1000);
            num = (long)Math.Floor((double)num / 1000);

            thousands = (int)(num % 100);
            num = num / 100;

            lakhs = (int)(num % 100);
            num = num / 100;

            crores = (int)(num % 100);
            num = num / 100;

            last_2_digits_from_left_side = (int)(num % 100);

            //Billions
            str1 = GetWords(last_2_digits_from_left_side);
            // GetWords only knows 1..20 and the tens, so it returns "" for values like 45. Such a
            // value is split below into 40 and 5, giving "FORTY FIVE".
            if (str1 != "")
            {
                // A group value above 1 takes the plural unit name.
                if (last_2_digits_from_left_side > 1)
                    str = str + str1 + " BILLIONS ";
                else
                    str = str + str1 + " BILLION ";
            }
            else
            {
                // Values 1..9 never reach this point, so only composite values from 21 to 99 need
                // splitting. A zero group adds nothing.
                if (last_2_digits_from_left_side > 9)
                {
                    num = last_2_digits_from_left_side % 10;
                    last_2_digits_from_left_side = last_2_digits_from_left_side - (int)num;
                    str = str + GetWords(last_2_digits_from_left_side) + " " + GetWords((int)num) + " BILLIONS ";
                }
            }

            //Crores
            str1 = GetWords(crores);
            if (str1 != "")
            {
                if (crores > 1)
                    str = str + str1 + " CRORES ";
                else
                    str = str + str1 + " CRORE ";
            }
            else
            {
                if (crores > 9)
                {
                    num = crores % 10;
                    crores = crores - (int)num;
                    str = str + GetWords(crores) + " " + GetWords((int)num) + " CRORES ";
                }
            }

            //Lakhs
            str1 = GetWords(lakhs);
            if (str1 != "")
            {
                if (lakhs > 1)
                    str = str + str1 + " LAKHS ";
                else
                    str = str + str1 + " LAKH ";
            }
            else
            {
                if (lakhs > 9)
                {
                    num = lakhs % 10;
                    lakhs = lakhs - (int)num;
                    str = str + GetWords(lakhs) + " " + GetWords((int)num) + " LAKHS ";
                }
            }

            //Thousands
            str1 = GetWords(thousands);
            // THOUSAND always stays singular, unlike the other units.
            if (str1 != "")
                str += str1 + " THOUSAND ";
            else
            {
                if (thousands > 9)
                {
                    num = thousands % 10;
                    thousands = thousands - (int)num;

                    str = str + GetWords(thousands)
                        + " " + GetWords((int)num)
                        + " THOUSAND ";
                }
            }

            //Hundreds
            num = belowThousand / 100;
            // The last group is split into a hundreds digit, spoken with HUNDRED, and the last two
            // digits. For 456 this gives "FOUR HUNDRED FIFTY SIX".
            belowThousand %= 100;
            str1 = GetWords((int)num);
            if (num > 0)
                str += str1 + " HUNDRED ";

            str1 = GetWords(belowThousand);
            if (str1 != "")
                str += str1;
            else
            {
                // Composite values from 21 to 99 are split into tens and units.
                if (belowThousand > 9)
                {
                    num = belowThousand % 10;
                    belowThousand = belowThousand - (int)num;

                    str = str + GetWords(belowThousand)
                        + " " + GetWords((int)num);
                }
            }

            // An amount of 0 produces no group words and returns "ZERO  ONLY", with two spaces.
            if (str == "")
                str = "ZERO ";

            return str + " ONLY";
        }

        /// <summary>
        /// Returns "" for 0 and for any number that is not 1..20 or a multiple of ten up to 90.
        /// Callers rely on that "" to detect when a value must be split.
        /// </summary>
        private static string GetWords(int number)
        {
            if (number == 1) return "ONE";
            if (number == 2) return "TWO";
            if (number == 3) return "THREE";
            if (number == 4) return "FOUR";
            if (number == 5) return "FIVE";
            if (number == 6) return "SIX";
            if (number == 7) return "SEVEN";
            if (number == 8) return "EIGHT";
            if (number == 9) return "NINE";
            if (number == 10) return "TEN";
            if (number == 11) return "ELEVEN";
            if (number == 12) return "TWELVE";
            if (number == 13) return "THIRTEEN";
            if (number == 14) return "FOURTEEN";
            if (number == 15) return "FIFTEEN";
            if (number == 16) return "SIXTEEN";
            if (number == 17) return "SEVENTEEN";
            if (number == 18) return "EIGHTEEN";
            if (number == 19) return "NINETEEN";
            if (number == 20) return "TWENTY";
            if (number == 30) return "THIRTY";
            if (number == 40) return "FORTY";
            if (number == 50) return "FIFTY";
            if (number == 60) return "SIXTY";
            if (number == 70) return "SEVENTY";
            if (number == 80) return "EIGHTY";
            if (number == 90) return "NINETY";
            return "";
        }
    }
}
