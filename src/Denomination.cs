/*
 * Defines a SQLite-mapped record with a string ID, a title, denomination list text, a culture
 * code, creation and modification times, and a long amount.
 */
using System;
using SQLite;

namespace CashCalC_Plus
{
  public  class Denomination
    {
        [MaxLength(50)]
        public string ID { get; set; }

        [MaxLength(200)]
        public string Title { get; set; }

        [MaxLength(200)]
        public string DenoList { get; set; }

        [MaxLength(50)]
        public string CultureCode { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime LastModifiedOn { get; set; }

        public long Amount { get; set; }
    }
}
