/*
 * Holds a record of thirteen nullable values: twelve numbers and one UserSubscriptionProduct.
 * Json.NET maps it to JSON, reading the DataContract and DataMember attributes for key names and
 * for skipping null members. Every value arrives through the all-optional constructor or the
 * public setters with no checks, so any subset may be null. ToString and ToJson only read the
 * properties. Equals and GetHashCode walk the same thirteen members in the same order, so equal
 * instances hash alike as long as UserSubscriptionProduct keeps its own Equals and GetHashCode
 * consistent.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;


namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Under [DataContract] serialization is opt-in: ToJson writes only members marked
    /// [DataMember], and it uses the Name in each attribute rather than the C# property name.
    /// </summary>
    [DataContract]
    public class UserSizeResponse : IEquatable<UserSizeResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="UserSizeResponse" /> class.
        /// </summary>
        /// <param name="documentsDBSize">DocumentsDBSize.</param>
        /// <param name="documentsMediaSize">DocumentsMediaSize.</param>
        /// <param name="albumWalkMediaSize">AlbumWalkMediaSize.</param>
        /// <param name="maxSizeAvailable">MaxSizeAvailable.</param>
        /// <param name="deadLimitSize">DeadLimitSize.</param>
        /// <param name="freeSizeAvailable">FreeSizeAvailable.</param>
        /// <param name="totalMediaSize">TotalMediaSize.</param>
        /// <param name="usedSizeQuota">UsedSizeQuota.</param>
        /// <param name="subscriptionExpire">SubscriptionExpire.</param>
        /// <param name="subscriptionExpireSec">SubscriptionExpireSec.</param>
        /// <param name="serverTime">ServerTime.</param>
        /// <param name="subscriptionExpireDate">SubscriptionExpireDate.</param>
        /// <param name="subscriptionProduct">SubscriptionProduct.</param>
        public UserSizeResponse(int? documentsDBSize = default(int?), int? documentsMediaSize = default(int?), int? albumWalkMediaSize = default(int?), int? maxSizeAvailable = default(int?), int? deadLimitSize = default(int?), int? freeSizeAvailable = default(int?), int? totalMediaSize = default(int?), int? usedSizeQuota = default(int?), int? subscriptionExpire = default(int?), long? subscriptionExpireSec = default(long?), long? serverTime = default(long?), long? subscriptionExpireDate = default(long?), UserSubscriptionProduct subscriptionProduct = default(UserSubscriptionProduct))
        {
            // Each argument is stored exactly as given, with no range check or default
            // substitution, so an omitted argument leaves its property null. For example, new
            // UserSizeResponse(maxSizeAvailable: 100) sets only MaxSizeAvailable and leaves the
            // other twelve members null.
            this.DocumentsDBSize = documentsDBSize;
            this.DocumentsMediaSize = documentsMediaSize;
            this.AlbumWalkMediaSize = albumWalkMediaSize;
            this.MaxSizeAvailable = maxSizeAvailable;
            this.DeadLimitSize = deadLimitSize;
            this.FreeSizeAvailable = freeSizeAvailable;
            this.TotalMediaSize = totalMediaSize;
            this.UsedSizeQuota = usedSizeQuota;
            this.SubscriptionExpire = subscriptionExpire;
            this.SubscriptionExpireSec = subscriptionExpireSec;
            this.ServerTime = serverTime;
            this.SubscriptionExpireDate = subscriptionExpireDate;
            this.SubscriptionProduct = subscriptionProduct;
        }
        /// <summary>
        /// EmitDefaultValue=false here and on every member below makes ToJson leave a property out
        /// while it is null. A zero is still written, because the default of int? is null, not 0.
        /// </summary>
        [DataMember(Name="documentsDBSize", EmitDefaultValue=false)]
        public int? DocumentsDBSize { get; set; }

        [DataMember(Name="documentsMediaSize", EmitDefaultValue=false)]
        public int? DocumentsMediaSize { get; set; }

        [DataMember(Name="albumWalkMediaSize", EmitDefaultValue=false)]
        public int? AlbumWalkMediaSize { get; set; }

        [DataMember(Name="maxSizeAvailable", EmitDefaultValue=false)]
        public int? MaxSizeAvailable { get; set; }

        [DataMember(Name="deadLimitSize", EmitDefaultValue=false)]
        public int? DeadLimitSize { get; set; }

        [DataMember(Name="freeSizeAvailable", EmitDefaultValue=false)]
        public int? FreeSizeAvailable { get; set; }

        [DataMember(Name="totalMediaSize", EmitDefaultValue=false)]
        public int? TotalMediaSize { get; set; }

        [DataMember(Name="usedSizeQuota", EmitDefaultValue=false)]
        public int? UsedSizeQuota { get; set; }

        [DataMember(Name="subscriptionExpire", EmitDefaultValue=false)]
        public int? SubscriptionExpire { get; set; }

        /// <summary>
        /// SubscriptionExpireSec, ServerTime and SubscriptionExpireDate are long?, while the other
        /// numeric members are int?. Only these three can hold values above 2,147,483,647.
        /// </summary>
        [DataMember(Name="subscriptionExpireSec", EmitDefaultValue=false)]
        public long? SubscriptionExpireSec { get; set; }

        [DataMember(Name="serverTime", EmitDefaultValue=false)]
        public long? ServerTime { get; set; }

        [DataMember(Name="subscriptionExpireDate", EmitDefaultValue=false)]
        public long? SubscriptionExpireDate { get; set; }

        [DataMember(Name="subscriptionProduct", EmitDefaultValue=false)]
        public UserSubscriptionProduct SubscriptionProduct { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a multi-line dump with one "Name: value" line per property. A null value
            // appends nothing, so an unset field shows as "MaxSizeAvailable: " with an empty value
            // rather than the word null.
            StringBuilder sb = new StringBuilder();
            sb.Append("class UserSizeResponse {\n");
            sb.Append("  DocumentsDBSize: ").Append(DocumentsDBSize).Append("\n");
            sb.Append("  DocumentsMediaSize: ").Append(DocumentsMediaSize).Append("\n");
            sb.Append("  AlbumWalkMediaSize: ").Append(AlbumWalkMediaSize).Append("\n");
            sb.Append("  MaxSizeAvailable: ").Append(MaxSizeAvailable).Append("\n");
            sb.Append("  DeadLimitSize: ").Append(DeadLimitSize).Append("\n");
            sb.Append("  FreeSizeAvailable: ").Append(FreeSizeAvailable).Append("\n");
            sb.Append("  TotalMediaSize: ").Append(TotalMediaSize).Append("\n");
            sb.Append("  UsedSizeQuota: ").Append(UsedSizeQuota).Append("\n");
            sb.Append("  SubscriptionExpire: ").Append(SubscriptionExpire).Append("\n");
            sb.Append("  SubscriptionExpireSec: ").Append(SubscriptionExpireSec).Append("\n");
            sb.Append("  ServerTime: ").Append(ServerTime).Append("\n");
            sb.Append("  SubscriptionExpireDate: ").Append(SubscriptionExpireDate).Append("\n");
            // SubscriptionProduct is rendered through its own ToString, so this line shows
            // whatever text that type produces.
            sb.Append("  SubscriptionProduct: ").Append(SubscriptionProduct).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET applies the DataMember names and drops null members, so an instance with
            // only UsedSizeQuota = 7 serializes to an indented object with the single key
            // usedSizeQuota. The method is virtual, so a subclass can replace the output.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as cast turns null, and any object that is not a UserSizeResponse, into null.
            // The typed overload then rejects it, so such comparisons return false instead of
            // throwing.
            return this.Equals(input as UserSizeResponse);
        }

        /// <summary>
        /// Returns true if UserSizeResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of UserSizeResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UserSizeResponse input)
        {
            // A null argument never counts as equal, even when every property of this instance is
            // null.
            if (input == null)
                return false;
 

            // Every property pair must match for the result to be true, and the && chain stops at
            // the first mismatch. For the nullable numbers, the lifted == treats two nulls as
            // equal and null against a value as unequal; for example, null against 0 gives false.
            // The following Equals call runs only after == was false, and it compares the same
            // values again. SubscriptionProduct relies on that type's own == and Equals.
            return 
                (
                    this.DocumentsDBSize == input.DocumentsDBSize ||
                    (this.DocumentsDBSize != null &&
                    this.DocumentsDBSize.Equals(input.DocumentsDBSize))
                ) && 
                (
                    this.DocumentsMediaSize == input.DocumentsMediaSize ||
                    (this.DocumentsMediaSize != null &&
                    this.DocumentsMediaSize.Equals(input.DocumentsMediaSize))
                ) && 
                (
                    this.AlbumWalkMediaSize == input.AlbumWalkMediaSize ||
                    (this.AlbumWalkMediaSize != null &&
                    this.AlbumWalkMediaSize.Equals(input.AlbumWalkMediaSize))
                ) && 
                (
                    this.MaxSizeAvailable == input.MaxSizeAvailable ||
                    (this.MaxSizeAvailable != null &&
                    this.MaxSizeAvailable.Equals(input.MaxSizeAvailable))
                ) && 
                (
                    this.DeadLimitSize == input.DeadLimitSize ||
                    (this.DeadLimitSize != null &&
                    this.DeadLimitSize.Equals(input.DeadLimitSize))
                ) && 
                (
                    this.FreeSizeAvailable == input.FreeSizeAvailable ||
                    (this.FreeSizeAvailable != null &&
                    this.FreeSizeAvailable.Equals(input.FreeSizeAvailable))
                ) && 
                (
                    this.TotalMediaSize == input.TotalMediaSize ||
                    (this.TotalMediaSize != null &&
                    this.TotalMediaSize.Equals(input.TotalMediaSize))
                ) && 
                (
                    this.UsedSizeQuota == input.UsedSizeQuota ||
                    (this.UsedSizeQuota != null &&
                    this.UsedSizeQuota.Equals(input.UsedSizeQuota))
                ) && 
                (
                    this.SubscriptionExpire == input.SubscriptionExpire ||
                    (this.SubscriptionExpire != null &&
                    this.SubscriptionExpire.Equals(input.SubscriptionExpire))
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
                    this.SubscriptionExpireDate == input.SubscriptionExpireDate ||
                    (this.SubscriptionExpireDate != null &&
                    this.SubscriptionExpireDate.Equals(input.SubscriptionExpireDate))
                ) && 
                (
                    this.SubscriptionProduct == input.SubscriptionProduct ||
                    (this.SubscriptionProduct != null &&
                    this.SubscriptionProduct.Equals(input.SubscriptionProduct))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // unchecked lets the repeated multiply-by-59 wrap around instead of throwing
            // OverflowException when the project builds with overflow checking on.
            unchecked // Overflow is fine, just wrap
            {
                // Starts from 41, then for each non-null property, in declaration order,
                // multiplies by 59 and adds that property's hash. With only DocumentsDBSize = 5
                // set, the result is 41 * 59 + 5 = 2424; with every property null it stays 41.
                int hashCode = 41;
                // Null properties are skipped rather than hashed, so an instance with only
                // DocumentsMediaSize = 5 also gives 2424. That is allowed, because Equals still
                // tells the two apart.
                if (this.DocumentsDBSize != null)
                    hashCode = hashCode * 59 + this.DocumentsDBSize.GetHashCode();
                if (this.DocumentsMediaSize != null)
                    hashCode = hashCode * 59 + this.DocumentsMediaSize.GetHashCode();
                if (this.AlbumWalkMediaSize != null)
                    hashCode = hashCode * 59 + this.AlbumWalkMediaSize.GetHashCode();
                if (this.MaxSizeAvailable != null)
                    hashCode = hashCode * 59 + this.MaxSizeAvailable.GetHashCode();
                if (this.DeadLimitSize != null)
                    hashCode = hashCode * 59 + this.DeadLimitSize.GetHashCode();
                if (this.FreeSizeAvailable != null)
                    hashCode = hashCode * 59 + this.FreeSizeAvailable.GetHashCode();
                if (this.TotalMediaSize != null)
                    hashCode = hashCode * 59 + this.TotalMediaSize.GetHashCode();
                if (this.UsedSizeQuota != null)
                    hashCode = hashCode * 59 + this.UsedSizeQuota.GetHashCode();
                if (this.SubscriptionExpire != null)
                    hashCode = hashCode * 59 + this.SubscriptionExpire.GetHashCode();
                if (this.SubscriptionExpireSec != null)
                    hashCode = hashCode * 59 + this.SubscriptionExpireSec.GetHashCode();
                if (this.ServerTime != null)
                    hashCode = hashCode * 59 + this.ServerTime.GetHashCode();
                if (this.SubscriptionExpireDate != null)
                    hashCode = hashCode * 59 + this.SubscriptionExpireDate.GetHashCode();
                if (this.SubscriptionProduct != null)
                    hashCode = hashCode * 59 + this.SubscriptionProduct.GetHashCode();
                return hashCode;
            }
        }

    }
}
