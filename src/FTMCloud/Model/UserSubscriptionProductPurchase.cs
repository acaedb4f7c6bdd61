using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Model
{ 
    /// <summary>
    /// Price details of a subscription purchase. All three members are optional and are left out of
    /// the output when null.
    /// </summary>
    [DataContract]
    public class UserSubscriptionProductPurchase :  IEquatable<UserSubscriptionProductPurchase>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserSubscriptionProductPurchase" /> class.
        /// </summary>
        public UserSubscriptionProductPurchase(double? price = default(double?), string priceDisplay = default(string), string intervalUnit = default(string))
        {
            // The values are stored without checks. The numeric price and its display text are
            // kept separately and are never reconciled.
            this.Price = price;
            this.PriceDisplay = priceDisplay;
            this.IntervalUnit = intervalUnit;
        }
        
        /// <summary>
        /// Gets or Sets Price
        /// </summary>
        [DataMember(Name="price", EmitDefaultValue=false)]
        public double? Price { get; set; }

        /// <summary>
        /// Gets or Sets PriceDisplay
        /// </summary>
        [DataMember(Name="priceDisplay", EmitDefaultValue=false)]
        public string PriceDisplay { get; set; }

        /// <summary>
        /// Gets or Sets IntervalUnit
        /// </summary>
        [DataMember(Name="intervalUnit", EmitDefaultValue=false)]
        public string IntervalUnit { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Debug text only. A null price prints as an empty value.
            StringBuilder sb = new StringBuilder();
            sb.Append("class UserSubscriptionProductPurchase {\n");
            sb.Append("  Price: ").Append(Price).Append("\n");
            sb.Append("  PriceDisplay: ").Append(PriceDisplay).Append("\n");
            sb.Append("  IntervalUnit: ").Append(IntervalUnit).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented JSON. Null members are dropped because of EmitDefaultValue=false.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any non-matching type compares as null and so returns false.
            return this.Equals(input as UserSubscriptionProductPurchase);
        }

        /// <summary>
        /// Returns true if UserSubscriptionProductPurchase instances are equal
        /// </summary>
        /// <param name="input">Instance of UserSubscriptionProductPurchase to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UserSubscriptionProductPurchase input)
        {
            if (input == null)
                return false;

            // Two null members count as equal. Prices are compared as exact doubles, with no
            // tolerance.
            return 
                (
                    this.Price == input.Price ||
                    (this.Price != null &&
                    this.Price.Equals(input.Price))
                ) && 
                (
                    this.PriceDisplay == input.PriceDisplay ||
                    (this.PriceDisplay != null &&
                    this.PriceDisplay.Equals(input.PriceDisplay))
                ) && 
                (
                    this.IntervalUnit == input.IntervalUnit ||
                    (this.IntervalUnit != null &&
                    this.IntervalUnit.Equals(input.IntervalUnit))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping on overflow is intended for the running hash.
            unchecked // Overflow is fine, just wrap
            {
                // Same 41/59 scheme as the product type. A null member adds no term.
                int hashCode = 41;
                if (this.Price != null)
                    hashCode = hashCode * 59 + this.Price.GetHashCode();
                if (this.PriceDisplay != null)
                    hashCode = hashCode * 59 + this.PriceDisplay.GetHashCode();
                if (this.IntervalUnit != null)
                    hashCode = hashCode * 59 + this.IntervalUnit.GetHashCode();
                return hashCode;
            }
        }

    }
}
