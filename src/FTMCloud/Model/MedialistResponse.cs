using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// One media file of a document as GET documents/{syncId}/medialist lists it.
    /// </summary>
    [DataContract]
    public class MedialistResponse : IEquatable<MedialistResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MedialistResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MedialistResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MedialistResponse" /> class.
        /// </summary>
        /// <param name="type">type.</param>
        /// <param name="id">id.</param>
        /// <param name="service">service.</param>
        public MedialistResponse(int type = default(int), long id = default(long), bool? service = default(bool?))
        {
            this.Type = type;
            this.ID = id;
            this.Service = service;
        }
        
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name="type", EmitDefaultValue=true)]
        public int Type { get; set; }

        /// <summary>
        /// Gets or Sets ID
        /// </summary>
        [DataMember(Name="id", EmitDefaultValue=true)]
        public long ID { get; set; }

        /// <summary>
        /// Gets or Sets Service
        /// </summary>
        [DataMember(Name="service", EmitDefaultValue=false)]
        public bool? Service { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class MedialistResponse {\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  ID: ").Append(ID).Append("\n");
            sb.Append("  Service: ").Append(Service).Append("\n");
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
            return this.Equals(input as MedialistResponse);
        }

        /// <summary>
        /// Returns true if MedialistResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of MedialistResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(MedialistResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Type == input.Type ||
                    this.Type.Equals(input.Type)
                ) && 
                (
                    this.ID == input.ID ||
                    this.ID.Equals(input.ID)
                ) && 
                (
                    this.Service == input.Service ||
                    (this.Service != null &&
                    this.Service.Equals(input.Service))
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
                hashCode = hashCode * 59 + this.Type.GetHashCode();
                hashCode = hashCode * 59 + this.ID.GetHashCode();
                if (this.Service != null)
                    hashCode = hashCode * 59 + this.Service.GetHashCode();
                return hashCode;
            }
        }
    }
}
