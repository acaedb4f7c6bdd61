using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.FTMCloud.Model
{ 
    /// <summary>
    /// Body sent to change a user's subscription. It carries only the product, and that product
    /// must be non-null.
    /// </summary>
    [DataContract]
    public class UserSubscriptionUpdateRequest :  IEquatable<UserSubscriptionUpdateRequest>
    {
        /// <summary>
        /// Parameterless constructor for the JSON deserializer. It skips the null check, so a
        /// deserialized request can hold a null product.
        /// </summary>
        [JsonConstructorAttribute]
        protected UserSubscriptionUpdateRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="UserSubscriptionUpdateRequest" /> class.
        /// </summary>
        /// <param name="product">. (required).</param>
        public UserSubscriptionUpdateRequest(string product = default(string))
        {
            // to ensure "product" is required (not null)
            if (product == null)
            {
                // Fails fast at construction, so code that builds a request can never send one
                // without a product.
                throw new System.IO.InvalidDataException("product is a required property for UserSubscriptionUpdateRequest and cannot be null");
            }
            else
            {
                // Any non-null string is accepted, including an empty one.
                this.Product = product;
            }
        }
        
        /// <summary>
        /// Gets or Sets Product
        /// </summary>
        [DataMember(Name="product", EmitDefaultValue=true)]
        public string Product { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Debug text with one line for the product.
            StringBuilder sb = new StringBuilder();
            sb.Append("class UserSubscriptionUpdateRequest {\n");
            sb.Append("  Product: ").Append(Product).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented JSON. The product is written even when null, because EmitDefaultValue=true.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A non-matching type compares as null and yields false.
            return this.Equals(input as UserSubscriptionUpdateRequest);
        }

        /// <summary>
        /// Returns true if UserSubscriptionUpdateRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of UserSubscriptionUpdateRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UserSubscriptionUpdateRequest input)
        {
            if (input == null)
                return false;

            // Equal when both products are null or the strings match ordinally.
            return 
                (
                    this.Product == input.Product ||
                    (this.Product != null &&
                    this.Product.Equals(input.Product))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping on overflow is intended.
            unchecked // Overflow is fine, just wrap
            {
                // 41 alone for a null product, otherwise 41 * 59 + the hash of the product string.
                int hashCode = 41;
                if (this.Product != null)
                    hashCode = hashCode * 59 + this.Product.GetHashCode();
                return hashCode;
            }
        }

    }
}
