/*
 * Holds a record of ten nullable values: four long or int numbers, four bool flags and one
 * UserSubscriptionProduct. Json.NET maps it to JSON, reading the DataContract and DataMember
 * attributes for key names and for dropping null members. Values come in unchecked through the
 * all-optional constructor or the public setters. ToString and ToJson only read the properties.
 * Equals and GetHashCode walk the same ten members in the same order, so equal instances hash
 * alike as long as UserSubscriptionProduct keeps its own Equals and GetHashCode consistent.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace Sync.JALTALOR.FTMCloud.Model
{ 
    /// <summary>
    /// Only the [DataMember] properties take part in JSON output under [DataContract], and each is
    /// written under the Name its attribute gives.
    /// </summary>
    [DataContract]
    public class UserSubscriptionResponse : IEquatable<UserSubscriptionResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="UserSubscriptionResponse" /> class.
        /// </summary>
        /// <param name="subscriptionExpireDate">SubscriptionExpireDate.</param>
        /// <param name="isMediaAllowed">IsMediaAllowed.</param>
        /// <param name="subscriptionProduct">SubscriptionProduct.</param>
        /// <param name="subscriptionExpire">SubscriptionExpire.</param>
        /// <param name="isAboutToExpire">IsAboutToExpire.</param>
        /// <param name="subscriptionExpireSec">SubscriptionExpireSec.</param>
        /// <param name="serverTime">ServerTime.</param>
        /// <param name="limitToInviteGuests">LimitToInviteGuests.</param>
        /// <param name="isGuestAccount">IsGuestAccount.</param>
        /// <param name="isTrial">IsTrial.</param>
        public UserSubscriptionResponse(long? subscriptionExpireDate = default(long?), bool? isMediaAllowed = default(bool?), UserSubscriptionProduct subscriptionProduct = default(UserSubscriptionProduct), int? subscriptionExpire = default(int?), bool? isAboutToExpire = default(bool?), long? subscriptionExpireSec = default(long?), long? serverTime = default(long?), int? limitToInviteGuests = default(int?), bool? isGuestAccount = default(bool?), bool? isTrial = default(bool?))
        {
            // Arguments are stored unchanged, with no validation. Each bool? keeps three states,
            // so an omitted isTrial stays null, and Equals, GetHashCode and ToJson all treat that
            // null as distinct from an explicit false.
            this.SubscriptionExpireDate = subscriptionExpireDate;
            this.IsMediaAllowed = isMediaAllowed;
            this.SubscriptionProduct = subscriptionProduct;
            this.SubscriptionExpire = subscriptionExpire;
            this.IsAboutToExpire = isAboutToExpire;
            this.SubscriptionExpireSec = subscriptionExpireSec;
            this.ServerTime = serverTime;
            this.LimitToInviteGuests = limitToInviteGuests;
            this.IsGuestAccount = isGuestAccount;
            this.IsTrial = isTrial;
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
        /// Gets or Sets IsTrial
        /// </summary>
        [DataMember(Name="isTrial", EmitDefaultValue=false)]
        public bool? IsTrial { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Lists the ten members one per line, and a null value appends nothing after its
            // label. A flag that is set prints through Boolean.ToString as True or False,
            // capitalized, unlike the lowercase true and false that ToJson writes.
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
            sb.Append("  IsTrial: ").Append(IsTrial).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Because every DataMember has EmitDefaultValue=false and the default of bool? is
            // null, a flag set to false is still written while a null flag is omitted. For
            // example, an instance with only IsTrial = false serializes to one key, isTrial, with
            // the value false.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Anything that is not a UserSubscriptionProduct-free UserSubscriptionResponse,
            // including null, becomes null through the as cast, and the typed overload returns
            // false for it rather than throwing.
            return this.Equals(input as UserSubscriptionResponse);
        }

        /// <summary>
        /// Returns true if UserSubscriptionResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of UserSubscriptionResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UserSubscriptionResponse input)
        {
            // Comparing against null is always false, whatever this instance holds.
            if (input == null)
                return false;
 

            // All ten pairs must match, and evaluation stops at the first one that does not. For
            // the nullable numbers and flags, the lifted == makes two nulls equal and makes null
            // against false unequal. The Equals call after each == runs only when == was false,
            // and it repeats the same value comparison. SubscriptionProduct is compared with that
            // type's own == and Equals.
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
                ) && 
                (
                    this.IsTrial == input.IsTrial ||
                    (this.IsTrial != null &&
                    this.IsTrial.Equals(input.IsTrial))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // unchecked keeps the repeated multiply-by-59 wrapping instead of throwing
            // OverflowException under a checked build.
            unchecked // Overflow is fine, just wrap
            {
                // Seeds with 41, then multiplies by 59 and adds the hash of each non-null member
                // in declaration order. Boolean hashes are 1 for true and 0 for false, so an
                // instance with only IsTrial = true gives 41 * 59 + 1 = 2420, one with only
                // IsTrial = false gives 2419, and an all-null instance stays 41.
                int hashCode = 41;
                // Null members are skipped, not hashed, so instances whose single set value sits
                // in different members can collide. Equals still separates them, so lookups remain
                // correct.
                if (this.SubscriptionExpireDate != null)
                    hashCode = hashCode * 59 + this.SubscriptionExpireDate.GetHashCode();
                if (this.IsMediaAllowed != null)
                    hashCode = hashCode * 59 + this.IsMediaAllowed.GetHashCode();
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
                if (this.IsTrial != null)
                    hashCode = hashCode * 59 + this.IsTrial.GetHashCode();
                return hashCode;
            }
        }
    }

}
