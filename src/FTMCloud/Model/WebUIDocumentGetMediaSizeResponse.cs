using System;
using System.Text;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// WebUIDocumentGetMediaSizeResponse
    /// </summary>
    [DataContract]
    public class WebUIDocumentGetMediaSizeResponse : IEquatable<WebUIDocumentGetMediaSizeResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="WebUIDocumentGetMediaSizeResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected WebUIDocumentGetMediaSizeResponse() { }
        /// <summary>
        /// Public constructor for callers. Newtonsoft.Json builds instances through the protected
        /// parameterless constructor marked JsonConstructor.
        /// </summary>
        public WebUIDocumentGetMediaSizeResponse(long mediaSize = default)
        {
            // A zero size is still written to JSON because the member sets EmitDefaultValue to
            // true.
            MediaSize = mediaSize;
        }
        
        /// <summary>
        /// Gets or Sets MediaSize
        /// </summary>
        [DataMember(Name="mediaSize", EmitDefaultValue=true)]
        public long MediaSize { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
              var sb = new StringBuilder();
              sb.Append("class WebUIDocumentGetMediaSizeResponse {\n");
              sb.Append("  MediaSize: ").Append(MediaSize).Append("\n");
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
            return this.Equals(input as WebUIDocumentGetMediaSizeResponse);
        }

        /// <summary>
        /// Returns true if WebUIDocumentGetMediaSizeResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of WebUIDocumentGetMediaSizeResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(WebUIDocumentGetMediaSizeResponse input)
        {
            if (input == null)
                return false;

            // Equality looks only at MediaSize, so two responses with the same size compare equal
            // and hash alike.
            return 
                (
                    this.MediaSize == input.MediaSize ||
                    (this.MediaSize != null &&
                    this.MediaSize.Equals(input.MediaSize))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash starts at 41 and takes one multiply by 59 per field. Unchecked lets the
            // arithmetic wrap instead of throwing. Example: a size whose hash is 10 gives 41 * 59
            // + 10 = 2429.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.MediaSize != null)
                    hashCode = hashCode * 59 + this.MediaSize.GetHashCode();
                return hashCode;
            }
        }
    }
}
