/*
 * Plain data holder for one in-app purchase sent to analytics: transaction id, product name, SKU,
 * category, revenue with its currency, and quantity, with a ToString that prints all seven fields
 * for logging.
 */
using UnityEngine;

namespace QuavaRa
{
    public class AnalyticsInApp
    {
        private string _transcationId;
        private string _name;
        private string _sku;
        private string _category;
        /// <summary>
        /// Revenue is a bare double paired with the separate Currency string; the amount carries no
        /// unit of its own.
        /// </summary>
        private double _revenue;
        private string _currency;
        private int _quantity;

        #region Properties
        public string TransactionId
        {
            get { return _transcationId; }
            set { _transcationId = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string SKU
        {
            get { return _sku; }
            set { _sku = value; }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public double Revenue
        {
            get { return _revenue; }
            set { _revenue = value; }
        }

        public string Currency
        {
            get { return _currency; }
            set { _currency = value; }
        }

        public int Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }
        #endregion

        /// <summary>
        /// Revenue is formatted with the current culture's default double format, so the decimal
        /// separator can differ between device locales.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[AnalyticsInApp: TransactionId={0}, Name={1}, SKU={2}, Category={3}, Revenue={4}, Currency={5}, Quantity={6}]", TransactionId, Name, SKU, Category, Revenue, Currency, Quantity);
        }
    }
}
