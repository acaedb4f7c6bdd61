using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.SSO.Model
{ 
    /// <summary>
    /// What the sign-in service knows of an account before sign-in: whether it may sign in, exists,
    /// is signed in, has a cloud tree, and its subscription (paid, expired, the expiry in milliseconds
    /// since 1970-01-01 and the plan's title).
    /// </summary>
    [DataContract]
    public class GetVerifyUserResponse :  IEquatable<GetVerifyUserResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetVerifyUserResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected GetVerifyUserResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetVerifyUserResponse" /> class.
        /// </summary>
        /// <param name="isEligible">isEligible.</param>
        /// <param name="isCreated">isCreated.</param>
        /// <param name="isLoggedIn">isLoggedIn.</param>
        /// <param name="isAntennaExist">isAntennaExist.</param>
        /// <param name="isPaidSubscription">isPaidSubscription.</param>
        /// <param name="isSubscriptionExpired">isSubscriptionExpired.</param>
        /// <param name="subscriptionExpirationDate">subscriptionExpirationDate.</param>
        /// <param name="subscriptionTitle">subscriptionTitle.</param>
        public GetVerifyUserResponse(bool? isEligible = default(bool?), bool? isCreated = default(bool?), bool? isLoggedIn = default(bool?), bool? isAntennaExist = default(bool?), bool? isPaidSubscription = default(bool?), bool? isSubscriptionExpired = default(bool?), decimal? subscriptionExpirationDate = default(decimal?), string subscriptionTitle = default(string))
        {
            this.IsEligible = isEligible;
            this.IsCreated = isCreated;
            this.IsLoggedIn = isLoggedIn;
            this.IsAntennaExist = isAntennaExist;
            this.IsPaidSubscription = isPaidSubscription;
            this.IsSubscriptionExpired = isSubscriptionExpired;
            this.SubscriptionExpirationDate = subscriptionExpirationDate;
            this.SubscriptionTitle = subscriptionTitle;
        }
        
        /// <summary>
        /// Gets or Sets IsEligible
        /// </summary>
        [DataMember(Name="isEligible", EmitDefaultValue=false)]
        public bool? IsEligible { get; set; }
        
        /// <summary>
        /// Gets or Sets IsCreated
        /// </summary>
        [DataMember(Name="isCreated", EmitDefaultValue=false)]
        public bool? IsCreated { get; set; }
        
        /// <summary>
        /// Gets or Sets IsLoggedIn
        /// </summary>
        [DataMember(Name="isLoggedIn", EmitDefaultValue=false)]
        public bool? IsLoggedIn { get; set; }
        
        /// <summary>
        /// Gets or Sets IsAntennaExist
        /// </summary>
        [DataMember(Name="isAntennaExist", EmitDefaultValue=false)]
        public bool? IsAntennaExist { get; set; }
        
        /// <summary>
        /// Gets or Sets IsPaidSubscription
        /// </summary>
        [DataMember(Name="isPaidSubscription", EmitDefaultValue=false)]
        public bool? IsPaidSubscription { get; set; }
        
        /// <summary>
        /// Gets or Sets IsSubscriptionExpired
        /// </summary>
        [DataMember(Name="isSubscriptionExpired", EmitDefaultValue=false)]
        public bool? IsSubscriptionExpired { get; set; }
        
        /// <summary>
        /// Gets or Sets SubscriptionExpirationDate
        /// </summary>
        [DataMember(Name="subscriptionExpirationDate", EmitDefaultValue=false)]
        public decimal? SubscriptionExpirationDate { get; set; }
        
        /// <summary>
        /// Gets or Sets SubscriptionTitle
        /// </summary>
        [DataMember(Name="subscriptionTitle", EmitDefaultValue=false)]
        public string SubscriptionTitle { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class GetVerifyUserResponse {\n");
            sb.Append("  IsEligible: ").Append(IsEligible).Append("\n");
            sb.Append("  IsCreated: ").Append(IsCreated).Append("\n");
            sb.Append("  IsLoggedIn: ").Append(IsLoggedIn).Append("\n");
            sb.Append("  IsAntennaExist: ").Append(IsAntennaExist).Append("\n");
            sb.Append("  IsPaidSubscription: ").Append(IsPaidSubscription).Append("\n");
            sb.Append("  IsSubscriptionExpired: ").Append(IsSubscriptionExpired).Append("\n");
            sb.Append("  SubscriptionExpirationDate: ").Append(SubscriptionExpirationDate).Append("\n");
            sb.Append("  SubscriptionTitle: ").Append(SubscriptionTitle).Append("\n");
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
            return this.Equals(input as GetVerifyUserResponse);
        }

        /// <summary>
        /// Returns true if GetVerifyUserResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of GetVerifyUserResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(GetVerifyUserResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.IsEligible == input.IsEligible ||
                    (this.IsEligible != null &&
                    this.IsEligible.Equals(input.IsEligible))
                ) && 
                (
                    this.IsCreated == input.IsCreated ||
                    (this.IsCreated != null &&
                    this.IsCreated.Equals(input.IsCreated))
                ) && 
                (
                    this.IsLoggedIn == input.IsLoggedIn ||
                    (this.IsLoggedIn != null &&
                    this.IsLoggedIn.Equals(input.IsLoggedIn))
                ) && 
                (
                    this.IsAntennaExist == input.IsAntennaExist ||
                    (this.IsAntennaExist != null &&
                    this.IsAntennaExist.Equals(input.IsAntennaExist))
                ) && 
                (
                    this.IsPaidSubscription == input.IsPaidSubscription ||
                    (this.IsPaidSubscription != null &&
                    this.IsPaidSubscription.Equals(input.IsPaidSubscription))
                ) && 
                (
                    this.IsSubscriptionExpired == input.IsSubscriptionExpired ||
                    (this.IsSubscriptionExpired != null &&
                    this.IsSubscriptionExpired.Equals(input.IsSubscriptionExpired))
                ) && 
                (
                    this.SubscriptionExpirationDate == input.SubscriptionExpirationDate ||
                    (this.SubscriptionExpirationDate != null &&
                    this.SubscriptionExpirationDate.Equals(input.SubscriptionExpirationDate))
                ) && 
                (
                    this.SubscriptionTitle == input.SubscriptionTitle ||
                    (this.SubscriptionTitle != null &&
                    this.SubscriptionTitle.Equals(input.SubscriptionTitle))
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
                if (this.IsEligible != null)
                    hashCode = hashCode * 59 + this.IsEligible.GetHashCode();
                if (this.IsCreated != null)
                    hashCode = hashCode * 59 + this.IsCreated.GetHashCode();
                if (this.IsLoggedIn != null)
                    hashCode = hashCode * 59 + this.IsLoggedIn.GetHashCode();
                if (this.IsAntennaExist != null)
                    hashCode = hashCode * 59 + this.IsAntennaExist.GetHashCode();
                if (this.IsPaidSubscription != null)
                    hashCode = hashCode * 59 + this.IsPaidSubscription.GetHashCode();
                if (this.IsSubscriptionExpired != null)
                    hashCode = hashCode * 59 + this.IsSubscriptionExpired.GetHashCode();
                if (this.SubscriptionExpirationDate != null)
                    hashCode = hashCode * 59 + this.SubscriptionExpirationDate.GetHashCode();
                if (this.SubscriptionTitle != null)
                    hashCode = hashCode * 59 + this.SubscriptionTitle.GetHashCode();
                return hashCode;
            }
        }

    }

}
