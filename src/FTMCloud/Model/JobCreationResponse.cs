using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Answer of POST jobs: the id of the new job and whether media may be sent in it.
    /// </summary>
    [DataContract]
    public class JobCreationResponse : IEquatable<JobCreationResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobCreationResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected JobCreationResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="JobCreationResponse" /> class.
        /// </summary>
        /// <param name="jobId">jobId.</param>
        /// <param name="allowMedia">allowMedia.</param>
        public JobCreationResponse(string jobId = default(string), bool? allowMedia = default(bool?))
        {
            this.JobId = jobId;
            this.AllowMedia = allowMedia;
        }
        
        /// <summary>
        /// Gets or Sets JobId
        /// </summary>
        [DataMember(Name="jobId", EmitDefaultValue=false)]
        public string JobId { get; set; }

        /// <summary>
        /// Gets or Sets AllowMedia
        /// </summary>
        [DataMember(Name="allowMedia", EmitDefaultValue=false)]
        public bool? AllowMedia { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class JobCreationResponse {\n");
            sb.Append("  JobId: ").Append(JobId).Append("\n");
            sb.Append("  AllowMedia: ").Append(AllowMedia).Append("\n");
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
            return this.Equals(input as JobCreationResponse);
        }

        /// <summary>
        /// Returns true if JobCreationResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of JobCreationResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(JobCreationResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.JobId == input.JobId ||
                    (this.JobId != null &&
                    this.JobId.Equals(input.JobId))
                ) && 
                (
                    this.AllowMedia == input.AllowMedia ||
                    (this.AllowMedia != null &&
                    this.AllowMedia.Equals(input.AllowMedia))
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
                if (this.JobId != null)
                    hashCode = hashCode * 59 + this.JobId.GetHashCode();
                if (this.AllowMedia != null)
                    hashCode = hashCode * 59 + this.AllowMedia.GetHashCode();
                return hashCode;
            }
        }
    }
}
