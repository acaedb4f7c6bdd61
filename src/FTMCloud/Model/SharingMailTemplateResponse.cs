using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Answer of GET documents/sharing/mail-template: the invitation mail template, Base64 encoded.
    /// </summary>
    [DataContract]
    public class SharingMailTemplateResponse : IEquatable<SharingMailTemplateResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SharingMailTemplateResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected SharingMailTemplateResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="SharingMailTemplateResponse" /> class.
        /// </summary>
        /// <param name="template">template.</param>
        public SharingMailTemplateResponse(string template = default(string))
        {
            this.Template = template;
        }
        
        /// <summary>
        /// Gets or Sets Template
        /// </summary>
        [DataMember(Name="template", EmitDefaultValue=false)]
        public string Template { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class SharingMailTemplateResponse {\n");
            sb.Append("  Template: ").Append(Template).Append("\n");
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
            return this.Equals(input as SharingMailTemplateResponse);
        }

        /// <summary>
        /// Returns true if SharingMailTemplateResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of SharingMailTemplateResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SharingMailTemplateResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Template == input.Template ||
                    (this.Template != null &&
                    this.Template.Equals(input.Template))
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
                if (this.Template != null)
                    hashCode = hashCode * 59 + this.Template.GetHashCode();
                return hashCode;
            }
        }
    }
}
