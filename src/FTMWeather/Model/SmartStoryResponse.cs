using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.FTMWeather.Model {
    /// <summary>
    /// SmartStoryResponse
    /// </summary>
    [DataContract]
        public class SmartStoryResponse : System.IEquatable<SmartStoryResponse>
    { 
        /// <summary>
        /// Defines Status
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            /// <summary>
            /// Enum Success for value: Success
            /// </summary>
            [EnumMember(Value = "Success")]
            Success = 1,

            /// <summary>
            /// Enum Failed for value: Failed
            /// </summary>
            [EnumMember(Value = "Failed")]
            Failed = 2
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartStoryResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected SmartStoryResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartStoryResponse" /> class.
        /// </summary>
        /// <param name="rid">id of the request answered.</param>
        /// <param name="status">Gets or Sets Status.</param>
        /// <param name="message">the story.</param>
        public SmartStoryResponse(string rid = default(string), StatusEnum status = default(StatusEnum), string message = default(string))
        {
            this.Rid = rid;
            this.Status = status;
            this.Message = message;
        }
        
        /// <summary>
        /// id of the request answered
        /// </summary>
        /// <value>id of the request answered</value>
        [DataMember(Name="rid", EmitDefaultValue=false)]
        public string Rid { get; set; }
        
        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        /// <value>Gets or Sets Status</value>
        [DataMember(Name="status", EmitDefaultValue=true)]
        public StatusEnum Status { get; set; }
        
        /// <summary>
        /// the story
        /// </summary>
        /// <value>the story</value>
        [DataMember(Name="message", EmitDefaultValue=false)]
        public string Message { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SmartStoryResponse {\n");
            sb.Append("  Rid: ").Append(Rid).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        
        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as SmartStoryResponse);
        }

        /// <summary>
        /// Returns true if SmartStoryResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of SmartStoryResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SmartStoryResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Rid == input.Rid ||
                    (this.Rid != null && this.Rid.Equals(input.Rid))
                ) && 
                (
                    this.Status == input.Status ||
                    this.Status.Equals(input.Status)
                ) && 
                (
                    this.Message == input.Message ||
                    (this.Message != null && this.Message.Equals(input.Message))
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
                if (this.Rid != null)
                    hashCode = hashCode * 59 + this.Rid.GetHashCode();
                hashCode = hashCode * 59 + this.Status.GetHashCode();
                if (this.Message != null)
                    hashCode = hashCode * 59 + this.Message.GetHashCode();
                return hashCode;
            }
        }

    }

}
