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
        /// The amount is cut into two-digit groups from the right: paisa, thousands, lakhs,
        /// millions, crores, then billions. Example: 123456 gives paisa 56, thousands 34, lakhs 12
        /// and zero for the rest. Only the lowest two digits of what is left after five divisions
        /// are used for billions.
        /// </summary>
        public static string GetAmountinWords(long amount)
        {
            long num = amount;
            // Each group is in the range 0..99 for non-negative input.
            int paisa, thousands, lakhs, millions, crores, last_2_digits_from_left_side;
            string str = "", str1 = "";

            paisa = (int)(num % 100);
            num = (long)Math.Floor((double)num / 100);

            thousands = (int)(num % 100);
            num = (long)Math.Floor((double)(num / 100));

            lakhs = (int)(num % 100);
            num = (long)Math.Floor((double)(num / 100));

            millions = (int)(num % 100);
            num = (long)Math.Floor((double)(num / 100));

            crores = (int)(num % 100);
            num = (long)Math.Floor((double)(num / 100));

            last_2_digits_from_left_side = (int)(num % 100);

            //Billions
            str1 = GetWords(last_2_digits_from_left_side);
            // GetWords only knows 1..20 and the tens, so it returns "" for values like 45. Such a
            // value is split below into 40 and 5, giving "FOURTY FIVE".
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

            //Millions
            str1 = GetWords(millions);
            if (str1 != "")
            {
                if (millions > 1)
                    str = str + str1 + " MILLIONS ";
                else
                    str = str + str1 + " MILLION ";
            }
            else
            {
                if (millions > 9)
                {
                    num = millions % 10;
                    millions = millions - (int)num;
                    str = str + GetWords(millions) + " " + GetWords((int)num) + " MILLIONS ";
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
            num = (long)Math.Floor((double)(paisa / 10));
            // The paisa group is split into a tens digit, spoken with HUNDRED, and a units digit.
            // For 56 this gives "FIVE HUNDRED SIX".
            paisa %= 10;
            str1 = GetWords((int)num);
            if (num > 0)
                str += str1 + " HUNDRED ";

            str1 = GetWords(paisa);
            if (str1 != "")
                str += str1;
            else
            {
                // After the split above, paisa is at most 9, so this branch is not reached.
                if (paisa > 9)
                {
                    num = paisa % 10;
                    paisa = paisa - (int)num;

                    str = str + GetWords(paisa)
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
            if (number == 40) return "FOURTY";
            if (number == 50) return "FIFTY";
            if (number == 60) return "SIXTY";
            if (number == 70) return "SEVENTY";
            if (number == 80) return "EIGHTY";
            if (number == 90) return "NINETY";
            return "";
        }
    }
}
