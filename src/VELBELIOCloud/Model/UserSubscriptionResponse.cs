/*
 * Carries optional bool flags, nullable int and long values and a UserSubscriptionProduct. Its
 * nine members are filled by the constructor without checks and mapped to camelCase JSON keys by
 * DataMember attributes. ToString and ToJson render the members. Equals and GetHashCode walk the
 * same nine fields in declaration order, so equal instances get equal hashes.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
namespace Sync.JALTALOR.VELBELIOCloud.Model
{
    /// <summary>
    /// Only properties marked DataMember take part in Json.NET serialization. With no parameterless
    /// constructor, reading JSON goes through the public constructor, whose optional parameters let
    /// any key be missing.
    /// </summary>
    [DataContract]
    public class UserSubscriptionResponse : IEquatable<UserSubscriptionResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="UserSubscriptionResponse" /> class.
        /// </summary>
        /// <param name="subscriptionExpireDate">subscriptionExpireDate.</param>
        /// <param name="isMediaAllowed">isMediaAllowed.</param>
        /// <param name="subscriptionProduct">subscriptionProduct.</param>
        /// <param name="subscriptionExpire">subscriptionExpire.</param>
        /// <param name="isAboutToExpire">isAboutToExpire.</param>
        /// <param name="subscriptionExpireSec">subscriptionExpireSec.</param>
        /// <param name="serverTime">serverTime.</param>
        /// <param name="limitToInviteGuests">limitToInviteGuests.</param>
        /// <param name="isGuestAccount">isGuestAccount.</param>
        public UserSubscriptionResponse(long? subscriptionExpireDate = default(long?), bool? isMediaAllowed = default(bool?), UserSubscriptionProduct subscriptionProduct = default(UserSubscriptionProduct), int? subscriptionExpire = default(int?), bool? isAboutToExpire = default(bool?), long? subscriptionExpireSec = default(long?), long? serverTime = default(long?), int? limitToInviteGuests = default(int?), bool? isGuestAccount = default(bool?))
        {
            // Arguments are stored unchanged. Null keeps its own meaning, separate from false for
            // the bool? flags and from 0 for the numbers, and the JSON output and Equals both
            // preserve that difference.
            this.SubscriptionExpireDate = subscriptionExpireDate;
            this.IsMediaAllowed = isMediaAllowed;
            this.SubscriptionProduct = subscriptionProduct;
            this.SubscriptionExpire = subscriptionExpire;
            this.IsAboutToExpire = isAboutToExpire;
            this.SubscriptionExpireSec = subscriptionExpireSec;
            this.ServerTime = serverTime;
            this.LimitToInviteGuests = limitToInviteGuests;
            this.IsGuestAccount = isGuestAccount;
        }
        
        /// <summary>
        /// Gets or Sets SubscriptionExpireDate
        /// </summary>
        [DataMember(Name="subscriptionExpireDate", EmitDefaultValue=false)]
        public long? SubscriptionExpireDate { get; set; }

        /// <summary>
        /// Gets or Sets IsMediaAllowed
        /// </summary>
        [DataMember(Name="isMediaAllowed", EmitDefaultValue=false)]
        public bool? IsMediaAllowed { get; set; }

        /// <summary>
        /// Gets or Sets SubscriptionProduct
        /// </summary>
        [DataMember(Name="subscriptionProduct", EmitDefaultValue=false)]
        public UserSubscriptionProduct SubscriptionProduct { get; set; }

        /// <summary>
        /// Gets or Sets SubscriptionExpire
        /// </summary>
        [DataMember(Name="subscriptionExpire", EmitDefaultValue=false)]
        public int? SubscriptionExpire { get; set; }

        /// <summary>
        /// Gets or Sets IsAboutToExpire
        /// </summary>
        [DataMember(Name="isAboutToExpire", EmitDefaultValue=false)]
        public bool? IsAboutToExpire { get; set; }

        /// <summary>
        /// Gets or Sets SubscriptionExpireSec
        /// </summary>
        [DataMember(Name="subscriptionExpireSec", EmitDefaultValue=false)]
        public long? SubscriptionExpireSec { get; set; }

        /// <summary>
        /// Gets or Sets ServerTime
        /// </summary>
        [DataMember(Name="serverTime", EmitDefaultValue=false)]
        public long? ServerTime { get; set; }

        /// <summary>
        /// Gets or Sets LimitToInviteGuests
        /// </summary>
        [DataMember(Name="limitToInviteGuests", EmitDefaultValue=false)]
        public int? LimitToInviteGuests { get; set; }

        /// <summary>
        /// Gets or Sets IsGuestAccount
        /// </summary>
        [DataMember(Name="isGuestAccount", EmitDefaultValue=false)]
        public bool? IsGuestAccount { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Writes one line per property in declaration order. A null value boxes to null and
            // appends nothing, while a set flag is appended through bool.ToString and shows as
            // True or False.
            StringBuilder sb = new StringBuilder();
            sb.Append("class UserSubscriptionResponse {\n");
            sb.Append("  SubscriptionExpireDate: ").Append(SubscriptionExpireDate).Append("\n");
            sb.Append("  IsMediaAllowed: ").Append(IsMediaAllowed).Append("\n");
            sb.Append("  SubscriptionProduct: ").Append(SubscriptionProduct).Append("\n");
            sb.Append("  SubscriptionExpire: ").Append(SubscriptionExpire).Append("\n");
            sb.Append("  IsAboutToExpire: ").Append(IsAboutToExpire).Append("\n");
            sb.Append("  SubscriptionExpireSec: ").Append(SubscriptionExpireSec).Append("\n");
            sb.Append("  ServerTime: ").Append(ServerTime).Append("\n");
            sb.Append("  LimitToInviteGuests: ").Append(LimitToInviteGuests).Append("\n");
            sb.Append("  IsGuestAccount: ").Append(IsGuestAccount).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Null properties are omitted because every DataMember here has
            // EmitDefaultValue=false. A false flag or a 0 number is still written, since the
            // default of a nullable type is null, and the flags appear as JSON booleans.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null argument, or any object that is not a UserSubscriptionResponse, becomes null
            // after the cast and compares unequal.
            return this.Equals(input as UserSubscriptionResponse);
        }

        /// <summary>
        /// Returns true if UserSubscriptionResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of UserSubscriptionResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UserSubscriptionResponse input)
        {
            // A null input is unequal regardless of this instance's contents.
            if (input == null)
                return false;

            // For each field, two nulls count as a match, but null against false or null against 0
            // is a mismatch. So an instance with IsGuestAccount unset differs from one where it is
            // false. The && chain returns false at the first differing field, and all nine must
            // match to return true.
            return 
                (
                    this.SubscriptionExpireDate == input.SubscriptionExpireDate ||
                    (this.SubscriptionExpireDate != null &&
                    this.SubscriptionExpireDate.Equals(input.SubscriptionExpireDate))
                ) && 
                (
                    this.IsMediaAllowed == input.IsMediaAllowed ||
                    (this.IsMediaAllowed != null &&
                    this.IsMediaAllowed.Equals(input.IsMediaAllowed))
                ) && 
                (
                    this.SubscriptionProduct == input.SubscriptionProduct ||
                    (this.SubscriptionProduct != null &&
                    this.SubscriptionProduct.Equals(input.SubscriptionProduct))
                ) && 
                (
                    this.SubscriptionExpire == input.SubscriptionExpire ||
                    (this.SubscriptionExpire != null &&
                    this.SubscriptionExpire.Equals(input.SubscriptionExpire))
                ) && 
                (
                    this.IsAboutToExpire == input.IsAboutToExpire ||
                    (this.IsAboutToExpire != null &&
                    this.IsAboutToExpire.Equals(input.IsAboutToExpire))
                ) && 
                (
                    this.SubscriptionExpireSec == input.SubscriptionExpireSec ||
                    (this.SubscriptionExpireSec != null &&
                    this.SubscriptionExpireSec.Equals(input.SubscriptionExpireSec))
                ) && 
                (
                    this.ServerTime == input.ServerTime ||
                    (this.ServerTime != null &&
                    this.ServerTime.Equals(input.ServerTime))
                ) && 
                (
                    this.LimitToInviteGuests == input.LimitToInviteGuests ||
                    (this.LimitToInviteGuests != null &&
                    this.LimitToInviteGuests.Equals(input.LimitToInviteGuests))
                ) && 
                (
                    this.IsGuestAccount == input.IsGuestAccount ||
                    (this.IsGuestAccount != null &&
                    this.IsGuestAccount.Equals(input.IsGuestAccount))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping arithmetic lets hashCode * 59 exceed int.MaxValue without throwing, even
            // when overflow checking is turned on for the build.
            unchecked // Overflow is fine, just wrap
            {
                // Starts at 41 and, for each non-null field, multiplies by 59 and adds that
                // field's hash. With only IsMediaAllowed = true set, bool's hash is 1 and the
                // result is 41 * 59 + 1 = 2420. With it false the result is 2419, and with every
                // field null it stays 41.
                int hashCode = 41;
                if (this.SubscriptionExpireDate != null)
                    hashCode = hashCode * 59 + this.SubscriptionExpireDate.GetHashCode();
                // The test is for null, not for a false value, so a false flag still changes the
                // hash, matching Equals, which treats false and null as different.
                if (this.IsMediaAllowed != null)
                    hashCode = hashCode * 59 + this.IsMediaAllowed.GetHashCode();
                // The product contributes its own GetHashCode. That type must hash equal values
                // alike for this method to stay consistent with Equals.
                if (this.SubscriptionProduct != null)
                    hashCode = hashCode * 59 + this.SubscriptionProduct.GetHashCode();
                if (this.SubscriptionExpire != null)
                    hashCode = hashCode * 59 + this.SubscriptionExpire.GetHashCode();
                if (this.IsAboutToExpire != null)
                    hashCode = hashCode * 59 + this.IsAboutToExpire.GetHashCode();
                if (this.SubscriptionExpireSec != null)
                    hashCode = hashCode * 59 + this.SubscriptionExpireSec.GetHashCode();
                if (this.ServerTime != null)
                    hashCode = hashCode * 59 + this.ServerTime.GetHashCode();
                if (this.LimitToInviteGuests != null)
                    hashCode = hashCode * 59 + this.LimitToInviteGuests.GetHashCode();
                if (this.IsGuestAccount != null)
                    hashCode = hashCode * 59 + this.IsGuestAccount.GetHashCode();
                // Equal instances hash alike because every field hashed here is also compared in
                // Equals. A field added to this method without also being compared in Equals would
                // break that rule.
                return hashCode;
            }
        }

    }

}
