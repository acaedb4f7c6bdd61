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
    /// Model of an error reply from the sign-in service: a code and its text.
    /// </summary>
    [DataContract]
    public class Error :  IEquatable<Error>
    {
        /// <summary>
        /// Defines Code
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum CodeEnum
        {
            
            /// <summary>
            /// Enum REQUIRED for value: REQUIRED
            /// </summary>
            [EnumMember(Value = "REQUIRED")]
            REQUIRED = 1,
            
            /// <summary>
            /// Enum WRONGEMAIL for value: WRONG_EMAIL
            /// </summary>
            [EnumMember(Value = "WRONG_EMAIL")]
            WRONGEMAIL = 2,
            
            /// <summary>
            /// Enum WRONGPASSWORD for value: WRONG_PASSWORD
            /// </summary>
            [EnumMember(Value = "WRONG_PASSWORD")]
            WRONGPASSWORD = 3,
            
            /// <summary>
            /// Enum WRONGEMAILORPASSWORD for value: WRONG_EMAIL_OR_PASSWORD
            /// </summary>
            [EnumMember(Value = "WRONG_EMAIL_OR_PASSWORD")]
            WRONGEMAILORPASSWORD = 4,
            
            /// <summary>
            /// Enum ALREADYEXISTS for value: ALREADY_EXISTS
            /// </summary>
            [EnumMember(Value = "ALREADY_EXISTS")]
            ALREADYEXISTS = 5,
            
            /// <summary>
            /// Enum NOTFOUND for value: NOT_FOUND
            /// </summary>
            [EnumMember(Value = "NOT_FOUND")]
            NOTFOUND = 6,
            
            /// <summary>
            /// Enum UNAUTHORIZED for value: UNAUTHORIZED
            /// </summary>
            [EnumMember(Value = "UNAUTHORIZED")]
            UNAUTHORIZED = 7,
            
            /// <summary>
            /// Enum INVALIDGRANT for value: INVALID_GRANT
            /// </summary>
            [EnumMember(Value = "INVALID_GRANT")]
            INVALIDGRANT = 8,
            
            /// <summary>
            /// Enum SUBSCRIPTIONEXPIRED for value: SUBSCRIPTION_EXPIRED
            /// </summary>
            [EnumMember(Value = "SUBSCRIPTION_EXPIRED")]
            SUBSCRIPTIONEXPIRED = 9
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Error" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected Error() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Error" /> class.
        /// </summary>
        /// <param name="code">code.</param>
        /// <param name="error">error.</param>
        public Error(CodeEnum code = default(CodeEnum), string error = default(string))
        {
            this.Code = code;
            this._Error = error;
        }
        
        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="code", EmitDefaultValue=true)]
        public CodeEnum Code { get; set; }
        
        /// <summary>
        /// Gets or Sets _Error
        /// </summary>
        [DataMember(Name="error", EmitDefaultValue=false)]
        public string _Error { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class Error {\n");
            sb.Append("  Code: ").Append(Code).Append("\n");
            sb.Append("  _Error: ").Append(_Error).Append("\n");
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
            return this.Equals(input as Error);
        }

        /// <summary>
        /// Returns true if Error instances are equal
        /// </summary>
        /// <param name="input">Instance of Error to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(Error input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Code == input.Code ||
                    (this.Code != null &&
                    this.Code.Equals(input.Code))
                ) && 
                (
                    this._Error == input._Error ||
                    (this._Error != null &&
                    this._Error.Equals(input._Error))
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
                    hashCode = hashCode * 59 + this.Code.GetHashCode();
                if (this._Error != null)
                    hashCode = hashCode * 59 + this._Error.GetHashCode();
                return hashCode;
            }
        }

    }

}
