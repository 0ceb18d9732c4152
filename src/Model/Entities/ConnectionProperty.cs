using System;

namespace CydeZo.Model.Entities
{
    /// <summary>
    /// A single stored value kept as a string; dates are kept in the sortable "s" format.
    /// </summary>
    class ConnectionProperty
    {
        public string Value;

        /// <summary>
        /// Nastaví hodnotu jako string
        /// </summary>
        /// <param name="ValueLocal"></param>
        /// <returns></returns>
        public ConnectionProperty SetValue(string ValueLocal)
        {
            this.Value = ValueLocal;
            return this;
        }

        /// <summary>
        /// Nastaví hodnotu jako datum a cas
        /// </summary>
        /// <param name="ValueLocal"></param>
        /// <returns></returns>
        public ConnectionProperty SetValue(DateTime ValueLocal)
        {
            // The "s" format has no time zone. For example, 2020-01-02T03:04:05 is parsed back as
            // an unspecified-kind local value.
            this.Value = ValueLocal.ToString("s");
            return this;
        }

        public override string ToString()
        {
            return this.Value;
        }

        /// <summary>
        /// Vraci hodnotu jako datum
        /// </summary>
        /// <returns></returns>
        public DateTime? ToDateTime()
        {
            // A null value means "not set"; a non-null value that is not a date makes
            // DateTime.Parse throw.
            if (this.Value != null)
                return DateTime.Parse(this.Value);
            return null;
        }
    }
}
