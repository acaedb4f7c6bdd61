/*
 * Holds a set of nullable int and long values plus a UserSubscriptionProduct, with no member
 * required. The constructor copies its thirteen arguments into properties without checks. The
 * DataMember attributes give each property a camelCase JSON key for Json.NET. ToString and ToJson
 * render those members, and Equals and GetHashCode walk the same thirteen fields in declaration
 * order to compare and hash them.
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
    /// With DataContract, Json.NET reads and writes only properties marked DataMember, using each
    /// attribute's Name as the key, so a new property without the attribute never appears in ToJson
    /// output. The class has no parameterless constructor, so deserialization goes through the
    /// public constructor. Every parameter there is optional, so any key may be missing from the
    /// JSON.
    /// </summary>
    [DataContract]
    public class UserSizeResponse : IEquatable<UserSizeResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="UserSizeResponse" /> class.
        /// </summary>
        /// <param name="documentsDBSize">documentsDBSize.</param>
        /// <param name="documentsMediaSize">documentsMediaSize.</param>
        /// <param name="albumWalkMediaSize">albumWalkMediaSize.</param>
        /// <param name="maxSizeAvailable">maxSizeAvailable.</param>
        /// <param name="deadLimitSize">deadLimitSize.</param>
        /// <param name="freeSizeAvailable">freeSizeAvailable.</param>
        /// <param name="totalMediaSize">totalMediaSize.</param>
        /// <param name="usedSizeQuota">usedSizeQuota.</param>
        /// <param name="subscriptionExpire">subscriptionExpire.</param>
        /// <param name="subscriptionExpireSec">subscriptionExpireSec.</param>
        /// <param name="serverTime">serverTime.</param>
        /// <param name="subscriptionExpireDate">subscriptionExpireDate.</param>
        /// <param name="subscriptionProduct">subscriptionProduct.</param>
        public UserSizeResponse(int? documentsDBSize = default(int?), int? documentsMediaSize = default(int?), int? albumWalkMediaSize = default(int?), int? maxSizeAvailable = default(int?), int? deadLimitSize = default(int?), int? freeSizeAvailable = default(int?), int? totalMediaSize = default(int?), int? usedSizeQuota = default(int?), int? subscriptionExpire = default(int?), long? subscriptionExpireSec = default(long?), long? serverTime = default(long?), long? subscriptionExpireDate = default(long?), UserSubscriptionProduct subscriptionProduct = default(UserSubscriptionProduct))
        {
            // Arguments are stored as given: null, zero and negative numbers all pass through
            // unchanged, so every reader of these properties must handle null. A null here stays
            // null and is not replaced by a default.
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
        /// Gets or Sets DocumentsDBSize
        /// </summary>
        [DataMember(Name="documentsDBSize", EmitDefaultValue=false)]
        public int? DocumentsDBSize { get; set; }

        /// <summary>
        /// Gets or Sets DocumentsMediaSize
        /// </summary>
        [DataMember(Name="documentsMediaSize", EmitDefaultValue=false)]
        public int? DocumentsMediaSize { get; set; }

        /// <summary>
        /// Gets or Sets AlbumWalkMediaSize
        /// </summary>
        [DataMember(Name="albumWalkMediaSize", EmitDefaultValue=false)]
        public int? AlbumWalkMediaSize { get; set; }

        /// <summary>
        /// Gets or Sets MaxSizeAvailable
        /// </summary>
        [DataMember(Name="maxSizeAvailable", EmitDefaultValue=false)]
        public int? MaxSizeAvailable { get; set; }

        /// <summary>
        /// Gets or Sets DeadLimitSize
        /// </summary>
        [DataMember(Name="deadLimitSize", EmitDefaultValue=false)]
        public int? DeadLimitSize { get; set; }

        /// <summary>
        /// Gets or Sets FreeSizeAvailable
        /// </summary>
        [DataMember(Name="freeSizeAvailable", EmitDefaultValue=false)]
        public int? FreeSizeAvailable { get; set; }

        /// <summary>
        /// Gets or Sets TotalMediaSize
        /// </summary>
        [DataMember(Name="totalMediaSize", EmitDefaultValue=false)]
        public int? TotalMediaSize { get; set; }

        /// <summary>
        /// Gets or Sets UsedSizeQuota
        /// </summary>
        [DataMember(Name="usedSizeQuota", EmitDefaultValue=false)]
        public int? UsedSizeQuota { get; set; }

        /// <summary>
        /// Gets or Sets SubscriptionExpire
        /// </summary>
        [DataMember(Name="subscriptionExpire", EmitDefaultValue=false)]
        public int? SubscriptionExpire { get; set; }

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
        /// Gets or Sets SubscriptionExpireDate
        /// </summary>
        [DataMember(Name="subscriptionExpireDate", EmitDefaultValue=false)]
        public long? SubscriptionExpireDate { get; set; }

        /// <summary>
        /// Gets or Sets SubscriptionProduct
        /// </summary>
        [DataMember(Name="subscriptionProduct", EmitDefaultValue=false)]
        public UserSubscriptionProduct SubscriptionProduct { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a multi-line debug text with one "  Name: value" line per property, in
            // declaration order. A nullable int or long has no matching Append overload, so it is
            // boxed and passed to Append(object). A null value boxes to null, which appends
            // nothing. An absent DocumentsDBSize therefore prints as "  DocumentsDBSize: " with
            // nothing after the colon.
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
            // The product is appended through its own ToString, so this line shows whatever that
            // type renders, and a null product leaves the value empty.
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
            // Every DataMember in this class sets EmitDefaultValue=false, so Json.NET leaves out
            // any property holding null instead of writing it as null. A value of 0 is still
            // written, because the default of int? or long? is null, not 0. When every property is
            // null the indented output is just an empty object.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as cast turns a null argument, or any object that is not a UserSizeResponse,
            // into null, and the typed overload then returns false. A subclass instance is not
            // filtered out and is compared field by field.
            return this.Equals(input as UserSizeResponse);
        }

        /// <summary>
        /// Returns true if UserSizeResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of UserSizeResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UserSizeResponse input)
        {
            // A null input is unequal even when every property of this instance is null.
            if (input == null)
                return false;

            // Each clause tries == first, which for the nullable numbers is true when both sides
            // are null or both hold the same value, then falls back to Equals on this side's
            // value. Null here against a value there fails both tests, and a value here against
            // null there makes Equals return false. The clauses are joined by &&, so the
            // comparison stops at the first differing property, and all thirteen must match to
            // return true.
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
            // Wrapping arithmetic lets the running product pass int.MaxValue without throwing,
            // even in a build with overflow checking turned on.
            unchecked // Overflow is fine, just wrap
            {
                // Starts at 41 and, for each non-null property in declaration order, multiplies by
                // 59 and adds that value's hash. With only DocumentsDBSize = 5 set the result is
                // 41 * 59 + 5 = 2424. With every property null no step runs, so the result stays
                // 41.
                int hashCode = 41;
                // A null property is skipped entirely rather than mixing in a constant. So an
                // instance with only DocumentsDBSize = 5 and one with only DocumentsMediaSize = 5
                // both hash to 2424. Equals still tells them apart, so this only produces a
                // collision.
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
                // SubscriptionExpireSec, ServerTime and SubscriptionExpireDate are long?, and
                // their 64-bit values are reduced to an int hash before mixing, so two different
                // longs can contribute the same amount.
                if (this.SubscriptionExpireSec != null)
                    hashCode = hashCode * 59 + this.SubscriptionExpireSec.GetHashCode();
                if (this.ServerTime != null)
                    hashCode = hashCode * 59 + this.ServerTime.GetHashCode();
                if (this.SubscriptionExpireDate != null)
                    hashCode = hashCode * 59 + this.SubscriptionExpireDate.GetHashCode();
                // The product adds whatever its own GetHashCode returns. For this method to agree
                // with Equals, that type must give equal hashes for values its Equals treats as
                // equal.
                if (this.SubscriptionProduct != null)
                    hashCode = hashCode * 59 + this.SubscriptionProduct.GetHashCode();
                // Equal instances hash alike only because each property hashed here is also
                // compared in Equals. Adding a property to this method without adding it to Equals
                // would let equal instances hash differently. Reordering the steps changes the
                // numbers but not that rule.
                return hashCode;
            }
        }

    }

}
