using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Answer of GET subscription/prices: the prices of the basic and the media plan as shown to the user.
    /// </summary>
    [DataContract]
    public class SubscriptionGetPricesResponse : IEquatable<SubscriptionGetPricesResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionGetPricesResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected SubscriptionGetPricesResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionGetPricesResponse" /> class.
        /// </summary>
        /// <param name="basicPlan">basicPlan.</param>
        /// <param name="mediaPlan">mediaPlan.</param>
        public SubscriptionGetPricesResponse(string basicPlan = default(string), string mediaPlan = default(string))
        {
            this.BasicPlan = basicPlan;
            this.MediaPlan = mediaPlan;
        }
        
        /// <summary>
        /// Gets or Sets BasicPlan
        /// </summary>
        [DataMember(Name="basicPlan", EmitDefaultValue=false)]
        public string BasicPlan { get; set; }

        /// <summary>
        /// Gets or Sets MediaPlan
        /// </summary>
        [DataMember(Name="mediaPlan", EmitDefaultValue=false)]
        public string MediaPlan { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class SubscriptionGetPricesResponse {\n");
            sb.Append("  BasicPlan: ").Append(BasicPlan).Append("\n");
            sb.Append("  MediaPlan: ").Append(MediaPlan).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as SubscriptionGetPricesResponse);
        }

        /// <summary>
        /// Returns true if SubscriptionGetPricesResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of SubscriptionGetPricesResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SubscriptionGetPricesResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.BasicPlan == input.BasicPlan ||
                    (this.BasicPlan != null &&
                    this.BasicPlan.Equals(input.BasicPlan))
                ) && 
                (
                    this.MediaPlan == input.MediaPlan ||
                    (this.MediaPlan != null &&
                    this.MediaPlan.Equals(input.MediaPlan))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.BasicPlan != null)
                    hashCode = hashCode * 59 + this.BasicPlan.GetHashCode();
                if (this.MediaPlan != null)
                    hashCode = hashCode * 59 + this.MediaPlan.GetHashCode();
                return hashCode;
            }
        }
    }
}
