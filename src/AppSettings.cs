/*
 * Defines a SQLite-mapped settings record whose MaxLength attributes cap the stored length of its
 * text columns. It holds one helper, ExtractDenominations, which turns a "|"-separated string of
 * optionally "$"-marked numbers into an int array. The method reads only its argument, not the
 * record's own fields.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace CashCalC_Plus
{
    public class AppSettings
    {
        /// <summary>
        /// The integer ID is the table's primary key.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }


        public bool IsFirstRun { get; set; }

        [MaxLength (100)]
        public string tempsave { get; set; }

        public int installedversion { get; set; }

        [MaxLength(100)]
        public string AppPassWord { get; set; }

        [MaxLength(100)]
        public string SystemCountryName { get; set; }

        [MaxLength(100)]
        public string RegionName { get; set; }

        [MaxLength(100)]
        public string City { get; set; }

        [MaxLength(50)]
        public string ZipCode { get; set; }

        public string LatestVersionName { get; set; }


        public bool IsNewVersionAvailable { get; set; }

        public bool AmaZonAds { get; set; }

        public bool GoogleAds { get; set; }

        public DateTime GoogleAdsFrom { get; set; }

        [MaxLength(200)]
        public string AdMobIntID { get; set; }

        [MaxLength(200)]
        public string AdMobIntBanner1ID { get; set; }

        [MaxLength(200)]
        public string AdMobIntBanner2ID { get; set; }

        [MaxLength(200)]
        public string AdMobIntBanner3ID { get; set; }

        [MaxLength(200)]
        public string AdMobIntInterstitial1ID { get; set; }

        [MaxLength(200)]
        public string AdMobIntInterstitialVideo1ID { get; set; }

        public DateTime AppPasswordModifiedOn { get; set; }

        [MaxLength(100)]
        public string MelsaTecUserID { get; set; }

        [MaxLength(100)]
        public string MelsaTecUserPassWord { get; set; }


        public DateTime ProductExpiryDate { get; set; }


        public DateTime SyncUpto { get; set; }

        public DateTime LastSyncOn { get; set; }

        [MaxLength(100)]
        public string Location { get; set; }

        [MaxLength(100)]
        public string CountryName { get; set; }


        public DateTime LastSerVerCommunicatedOn { get; set; }

        public int ServerComFailureTimes { get; set; }

        public DateTime LastLocationCapturedOn { get; set; }

        [MaxLength(100)]
        public string NotesDeno { get; set; }

        [MaxLength(100)]
        public string CoinsDeno { get; set; }

        public bool CashTally { get; set; }


        /// <summary>
        /// Splits on "|" one piece at a time and strips every "$" from each piece. For example,
        /// "$5|$10|$20" first cuts "$5" at index 2 and adds "5", leaving "$10|$20"; then it adds
        /// "10", and after the loop it adds "20", giving [5, 10, 20].
        /// </summary>
        public int[] ExtractDenominations(string s)
        {
            // Null, empty, or "$"-only input such as "$$" returns null before any splitting.
            if (s == null || s.Replace("$", "") == "")
            {
                return null;
            }

            List<string> lst = new List<string>();
            int separatorIndex = 0;
            string denoVal;
            while (s.IndexOf("|") != -1)
            {
                separatorIndex = s.IndexOf("|");
                denoVal = s.Substring(0, separatorIndex);
                // Empty pieces from a leading "|" or from "||" are skipped rather than added.
                if (denoVal.Length > 0)
                {
                    lst.Add(denoVal.Replace("$", ""));
                }
                s = s.Substring(separatorIndex + 1);
            }

            // The text after the last "|" has its "$" removed too, so a trailing "$20" gives 20.
            if (s.Length > 0)
            {
                lst.Add(s.Replace("$", ""));
            }

            int rowCount = lst.Count;
            // Input made only of separators, such as "|||", leaves the list empty and returns
            // null.
            if (rowCount > 0)
            {
                int[] lstAllDenominations = new int[rowCount];

                for (int i = 0; i < rowCount; i++)
                {
                    // Convert.ToInt32 throws FormatException for non-numeric pieces such as "5a",
                    // and OverflowException for values beyond the int range; neither is caught
                    // here.
                    lstAllDenominations[i] = Convert.ToInt32(lst[i]);
                }
                return lstAllDenominations;
            }
            return null;

        }

    }
}
