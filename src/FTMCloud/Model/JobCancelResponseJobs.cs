using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Sync.JALTALOR.FTMCloud.Model
{ 
    /// <summary>
    /// One cancelled job inside a JobCancelResponse. On the wire its id is named "job_id", with an
    /// underscore, unlike the camelCase names in the other models.
    /// </summary>
    [DataContract]
    public class JobCancelResponseJobs :  IEquatable<JobCancelResponseJobs>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobCancelResponseJobs" /> class.
        /// </summary>
        /// <param name="jobId">jobId.</param>
        public JobCancelResponseJobs(string jobId = default(string))
        {
            // No check is made here. A null id is allowed and is left out of the JSON.
            this.JobId = jobId;
        }
        
        /// <summary>
        /// Gets or Sets JobId
        /// </summary>
        [DataMember(Name="job_id", EmitDefaultValue=false)]
        public string JobId { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class JobCancelResponseJobs {\n");
            sb.Append("  JobId: ").Append(JobId).Append("\n");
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
            return this.Equals(input as JobCancelResponseJobs);
        }

        /// <summary>
        /// Returns true if JobCancelResponseJobs instances are equal
        /// </summary>
        /// <param name="input">Instance of JobCancelResponseJobs to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(JobCancelResponseJobs input)
        {
            if (input == null)
                return false;

            // Two null ids are equal. Non-null ids compare by ordinal, case-sensitive string
            // equality.
            return 
                (
                    this.JobId == input.JobId ||
                    (this.JobId != null &&
                    this.JobId.Equals(input.JobId))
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
                // With a null JobId the hash is 41. Otherwise it is 41*59 plus the string's hash.
                int hashCode = 41;
                // Suitable nullity checks etc, of course :)
                if (this.JobId != null)
                    hashCode = hashCode * 59 + this.JobId.GetHashCode();
                return hashCode;
            }
        }

    }

}
