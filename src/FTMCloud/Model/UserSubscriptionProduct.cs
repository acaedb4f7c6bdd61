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
    /// Data contract for one subscription product as the cloud service reports it. Every member is
    /// nullable and is left out of the output when null, so a partial reply still deserializes.
    /// </summary>
    [DataContract]
    public class UserSubscriptionProduct :  IEquatable<UserSubscriptionProduct>
    {
        /// <summary>
        /// Gets or Sets PaymentPlatform
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum PaymentPlatformEnum
        {
            
            /// <summary>
            /// Enum Classics for value: classics
            /// </summary>
            [EnumMember(Value = "classics")]
            Classics = 1,
            
            /// <summary>
            /// Enum Fastspring for value: fastspring
            /// </summary>
            [EnumMember(Value = "fastspring")]
            Fastspring = 2,
            
            /// <summary>
            /// Enum FastspringProduct for value: fastspringProduct
            /// </summary>
            [EnumMember(Value = "fastspringProduct")]
            FastspringProduct = 3,
            
            /// <summary>
            /// Enum Apple for value: apple
            /// </summary>
            [EnumMember(Value = "apple")]
            Apple = 4,
            
            /// <summary>
            /// Enum Postman for value: postman
            /// </summary>
            [EnumMember(Value = "postman")]
            Postman = 5
        }

        /// <summary>
        /// Gets or Sets PaymentPlatform
        /// </summary>
        [DataMember(Name="paymentPlatform", EmitDefaultValue=false)]
        public PaymentPlatformEnum? PaymentPlatform { get; set; }
        /// <summary>
        /// Gets or Sets EntitlementCode
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum EntitlementCodeEnum
        {
            
            /// <summary>
            /// Enum ACTIVEAUTORENON for value: ACTIVE_AUTO_REN_ON
            /// </summary>
            [EnumMember(Value = "ACTIVE_AUTO_REN_ON")]
            ACTIVEAUTORENON = 1,
            
            /// <summary>
            /// Enum ACTIVEAUTORENOFF for value: ACTIVE_AUTO_REN_OFF
            /// </summary>
            [EnumMember(Value = "ACTIVE_AUTO_REN_OFF")]
            ACTIVEAUTORENOFF = 2,
            
            /// <summary>
            /// Enum NONRENSUB for value: NON_REN_SUB
            /// </summary>
            [EnumMember(Value = "NON_REN_SUB")]
            NONRENSUB = 3,
            
            /// <summary>
            /// Enum EXPIREDINGRACE for value: EXPIRED_IN_GRACE
            /// </summary>
            [EnumMember(Value = "EXPIRED_IN_GRACE")]
            EXPIREDINGRACE = 4,
            
            /// <summary>
            /// Enum MISSINGPURCHINFO for value: MISSING_PURCH_INFO
            /// </summary>
            [EnumMember(Value = "MISSING_PURCH_INFO")]
            MISSINGPURCHINFO = 5,
            
            /// <summary>
            /// Enum EXPIREDINRETRY for value: EXPIRED_IN_RETRY
            /// </summary>
            [EnumMember(Value = "EXPIRED_IN_RETRY")]
            EXPIREDINRETRY = 6,
            
            /// <summary>
            /// Enum EXPIREDSUB for value: EXPIRED_SUB
            /// </summary>
            [EnumMember(Value = "EXPIRED_SUB")]
            EXPIREDSUB = 7,
            
            /// <summary>
            /// Enum FAILTOACCEPTINCREASE for value: FAIL_TO_ACCEPT_INCREASE
            /// </summary>
            [EnumMember(Value = "FAIL_TO_ACCEPT_INCREASE")]
            FAILTOACCEPTINCREASE = 8,
            
            /// <summary>
            /// Enum PRODNOTAVAILABLE for value: PROD_NOT_AVAILABLE
            /// </summary>
            [EnumMember(Value = "PROD_NOT_AVAILABLE")]
            PRODNOTAVAILABLE = 9,
            
            /// <summary>
            /// Enum EXPVOLUNTARILY for value: EXP_VOLUNTARILY
            /// </summary>
            [EnumMember(Value = "EXP_VOLUNTARILY")]
            EXPVOLUNTARILY = 10,
            
            /// <summary>
            /// Enum UPGRADED for value: UPGRADED
            /// </summary>
            [EnumMember(Value = "UPGRADED")]
            UPGRADED = 11,
            
            /// <summary>
            /// Enum ISSUEREFUND for value: ISSUE_REFUND
            /// </summary>
            [EnumMember(Value = "ISSUE_REFUND")]
            ISSUEREFUND = 12,
            
            /// <summary>
            /// Enum OTHERREFUND for value: OTHER_REFUND
            /// </summary>
            [EnumMember(Value = "OTHER_REFUND")]
            OTHERREFUND = 13,
            
            /// <summary>
            /// Enum SUBOFFER for value: SUB_OFFER
            /// </summary>
            [EnumMember(Value = "SUB_OFFER")]
            SUBOFFER = 14,
            
            /// <summary>
            /// Enum INTRODUCTORY for value: INTRODUCTORY
            /// </summary>
            [EnumMember(Value = "INTRODUCTORY")]
            INTRODUCTORY = 15,
            
            /// <summary>
            /// Enum FREETRIAL for value: FREE_TRIAL
            /// </summary>
            [EnumMember(Value = "FREE_TRIAL")]
            FREETRIAL = 16,
            
            /// <summary>
            /// Enum STANDARDSUB for value: STANDARD_SUB
            /// </summary>
            [EnumMember(Value = "STANDARD_SUB")]
            STANDARDSUB = 17,
            
            /// <summary>
            /// Enum SUBOVERDUE for value: SUB_OVERDUE
            /// </summary>
            [EnumMember(Value = "SUB_OVERDUE")]
            SUBOVERDUE = 18,
            
            /// <summary>
            /// Enum SUBDEACTIVATED for value: SUB_DEACTIVATED
            /// </summary>
            [EnumMember(Value = "SUB_DEACTIVATED")]
            SUBDEACTIVATED = 19
        }

        /// <summary>
        /// Gets or Sets EntitlementCode
        /// </summary>
        [DataMember(Name="entitlementCode", EmitDefaultValue=false)]
        public EntitlementCodeEnum? EntitlementCode { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="UserSubscriptionProduct" /> class.
        /// </summary>
        public UserSubscriptionProduct(string product = default(string), string productTitle = default(string), PaymentPlatformEnum? paymentPlatform = PaymentPlatformEnum.Classics, bool? isUserEligible = default(bool?), bool? autoRenewStatus = default(bool?), long? purchaseDate = default(long?), bool? isSubscriptionCancelled = default(bool?), EntitlementCodeEnum? entitlementCode = default(EntitlementCodeEnum?), string message = default(string), UserSubscriptionProductPurchase purchase = default(UserSubscriptionProductPurchase))
        {
            // No member is required here; the constructor never throws, and any argument left out
            // stays null except the payment platform.
            this.Product = product;
            this.ProductTitle = productTitle;
            // use default value if no "paymentPlatform" provided
            if (paymentPlatform == null)
            {
                this.PaymentPlatform = PaymentPlatformEnum.Classics;
            }
            else
            {
                this.PaymentPlatform = paymentPlatform;
            }
            // The remaining values are stored as given, with no range or consistency check between
            // related flags.
            this.IsUserEligible = isUserEligible;
            this.AutoRenewStatus = autoRenewStatus;
            this.PurchaseDate = purchaseDate;
            this.IsSubscriptionCancelled = isSubscriptionCancelled;
            this.EntitlementCode = entitlementCode;
            // The message is free text from the server and is only stored and compared.
            this.Message = message;
            // The purchase details are held by reference, so changes made through the caller's
            // instance show up here.
            this.Purchase = purchase;
        }
        
        /// <summary>
        /// Gets or Sets Product
        /// </summary>
        [DataMember(Name="product", EmitDefaultValue=false)]
        public string Product { get; set; }

        /// <summary>
        /// Gets or Sets ProductTitle
        /// </summary>
        [DataMember(Name="productTitle", EmitDefaultValue=false)]
        public string ProductTitle { get; set; }

        /// <summary>
        /// Gets or Sets IsUserEligible
        /// </summary>
        [DataMember(Name="isUserEligible", EmitDefaultValue=false)]
        public bool? IsUserEligible { get; set; }

        /// <summary>
        /// Gets or Sets AutoRenewStatus
        /// </summary>
        [DataMember(Name="autoRenewStatus", EmitDefaultValue=false)]
        public bool? AutoRenewStatus { get; set; }

        /// <summary>
        /// Gets or Sets PurchaseDate
        /// </summary>
        [DataMember(Name="purchaseDate", EmitDefaultValue=false)]
        public long? PurchaseDate { get; set; }

        /// <summary>
        /// Gets or Sets IsSubscriptionCancelled
        /// </summary>
        [DataMember(Name="isSubscriptionCancelled", EmitDefaultValue=false)]
        public bool? IsSubscriptionCancelled { get; set; }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [DataMember(Name="message", EmitDefaultValue=false)]
        public string Message { get; set; }

        /// <summary>
        /// Gets or Sets Purchase
        /// </summary>
        [DataMember(Name="purchase", EmitDefaultValue=false)]
        public UserSubscriptionProductPurchase Purchase { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Debug text with one line per member. A null member prints as an empty value after
            // its label, and the purchase is printed through its own ToString.
            StringBuilder sb = new StringBuilder();
            sb.Append("class UserSubscriptionProduct {\n");
            sb.Append("  Product: ").Append(Product).Append("\n");
            sb.Append("  ProductTitle: ").Append(ProductTitle).Append("\n");
            sb.Append("  PaymentPlatform: ").Append(PaymentPlatform).Append("\n");
            sb.Append("  IsUserEligible: ").Append(IsUserEligible).Append("\n");
            sb.Append("  AutoRenewStatus: ").Append(AutoRenewStatus).Append("\n");
            sb.Append("  PurchaseDate: ").Append(PurchaseDate).Append("\n");
            sb.Append("  IsSubscriptionCancelled: ").Append(IsSubscriptionCancelled).Append("\n");
            sb.Append("  EntitlementCode: ").Append(EntitlementCode).Append("\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
            sb.Append("  Purchase: ").Append(Purchase).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented JSON through Newtonsoft.Json. The enum converters write the EnumMember
            // strings, such as "classics" or "ACTIVE_AUTO_REN_ON", not the numbers.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null argument or one of another type falls through to the typed overload as null
            // and yields false.
            return this.Equals(input as UserSubscriptionProduct);
        }

        /// <summary>
        /// Returns true if UserSubscriptionProduct instances are equal
        /// </summary>
        /// <param name="input">Instance of UserSubscriptionProduct to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UserSubscriptionProduct input)
        {
            // Null never equals an instance, so comparing two null-holding fields is done member
            // by member below.
            if (input == null)
                return false;

            // Member-wise value equality. Two nulls compare equal, and Purchase is compared with
            // its own Equals, so equality goes down into the price details. Any new member must be
            // added here and to GetHashCode together.
            return 
                (
                    this.Product == input.Product ||
                    (this.Product != null &&
                    this.Product.Equals(input.Product))
                ) && 
                (
                    this.ProductTitle == input.ProductTitle ||
                    (this.ProductTitle != null &&
                    this.ProductTitle.Equals(input.ProductTitle))
                ) && 
                (
                    this.PaymentPlatform == input.PaymentPlatform ||
                    (this.PaymentPlatform != null &&
                    this.PaymentPlatform.Equals(input.PaymentPlatform))
                ) && 
                (
                    this.IsUserEligible == input.IsUserEligible ||
                    (this.IsUserEligible != null &&
                    this.IsUserEligible.Equals(input.IsUserEligible))
                ) && 
                (
                    this.AutoRenewStatus == input.AutoRenewStatus ||
                    (this.AutoRenewStatus != null &&
                    this.AutoRenewStatus.Equals(input.AutoRenewStatus))
                ) && 
                (
                    this.PurchaseDate == input.PurchaseDate ||
                    (this.PurchaseDate != null &&
                    this.PurchaseDate.Equals(input.PurchaseDate))
                ) && 
                (
                    this.IsSubscriptionCancelled == input.IsSubscriptionCancelled ||
                    (this.IsSubscriptionCancelled != null &&
                    this.IsSubscriptionCancelled.Equals(input.IsSubscriptionCancelled))
                ) && 
                (
                    this.EntitlementCode == input.EntitlementCode ||
                    (this.EntitlementCode != null &&
                    this.EntitlementCode.Equals(input.EntitlementCode))
                ) && 
                (
                    this.Message == input.Message ||
                    (this.Message != null &&
                    this.Message.Equals(input.Message))
                ) && 
                (
                    this.Purchase == input.Purchase ||
                    (this.Purchase != null &&
                    this.Purchase.Equals(input.Purchase))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping on overflow is intended: the running product easily exceeds int range after
            // a few members.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41, multiplier 59. With one member whose hash is h, the result is 41 * 59 +
                // h = 2419 + h. A null member is skipped, not mixed in as zero, so it still
                // changes the result only by its absence.
                int hashCode = 41;
                if (this.Product != null)
                    hashCode = hashCode * 59 + this.Product.GetHashCode();
                if (this.ProductTitle != null)
                    hashCode = hashCode * 59 + this.ProductTitle.GetHashCode();
                if (this.PaymentPlatform != null)
                    hashCode = hashCode * 59 + this.PaymentPlatform.GetHashCode();
                if (this.IsUserEligible != null)
                    hashCode = hashCode * 59 + this.IsUserEligible.GetHashCode();
                if (this.AutoRenewStatus != null)
                    hashCode = hashCode * 59 + this.AutoRenewStatus.GetHashCode();
                if (this.PurchaseDate != null)
                    hashCode = hashCode * 59 + this.PurchaseDate.GetHashCode();
                if (this.IsSubscriptionCancelled != null)
                    hashCode = hashCode * 59 + this.IsSubscriptionCancelled.GetHashCode();
                if (this.EntitlementCode != null)
                    hashCode = hashCode * 59 + this.EntitlementCode.GetHashCode();
                if (this.Message != null)
                    hashCode = hashCode * 59 + this.Message.GetHashCode();
                // Uses the purchase's value-based hash so that equal instances, by the Equals
                // above, hash alike.
                if (this.Purchase != null)
                    hashCode = hashCode * 59 + this.Purchase.GetHashCode();
                return hashCode;
            }
        }

    }
}
