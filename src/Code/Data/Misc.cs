/*
 * Plain holders that pair an item code and description, or a county, with a payment amount.
 * Neither has serialization attributes.
 */
using System;

namespace ELTEMEX.Code.Data
{
    public class PaymentPerItemCode
    {
        public String ItemCode { get; set; }

        public String ItemDescription { get; set; }

        public double Payment { get; set; }
    }

    public class PaymentPerCounty
    {
        public String County { get; set; }

        public double Payment { get; set; }
    }
}
