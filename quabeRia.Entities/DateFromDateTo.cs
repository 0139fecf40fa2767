/*
 * Holds a date range that is fixed at construction, because both setters are private and only the
 * constructor calls them, and tests whether a date falls inside it.
 */
using System;

namespace quabeRia.Entities
{
    public class DateFromDateTo
    {
        private DateTime dateFrom;
        private DateTime dateTo;

        public DateFromDateTo(DateTime dateFrom, DateTime dateTo)
        {
            this.setDateFrom(dateFrom);
            this.setDateTo(dateTo);
        }

        public DateTime DateFrom
        {
            get
            {
                return this.dateFrom;
            }
        }

        private void setDateFrom(DateTime value)
        {
            this.dateFrom = value;
        }

        public DateTime DateTo
        {
            get
            {
                return this.dateTo;
            }
        }

        private void setDateTo(DateTime value)
        {
            this.dateTo = value;
        }

        /// <summary>
        /// Both ends are inclusive. With a range of 1 Mar to 31 Mar 00:00, 31 Mar 00:00 matches but
        /// 31 Mar 10:00 does not. If DateFrom is after DateTo, no date matches.
        /// </summary>
        public bool ContainsDate(DateTime date)
        {
            return DateFrom <= date && date <= DateTo;
        }

    }
}
