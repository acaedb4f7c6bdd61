using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Sync.JALTALOR.FTMCloud.Model
{ 
    /// <summary>
    /// Reply to a job cancellation request, holding the list of cancelled jobs.
    /// </summary>
    [DataContract]
    public class JobCancelResponse :  IEquatable<JobCancelResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobCancelResponse" /> class.
        /// </summary>
        /// <param name="jobs">jobs.</param>
        public JobCancelResponse(List<JobCancelResponseJobs> jobs = default(List<JobCancelResponseJobs>))
        {
            // The list is stored as the same reference, not a copy. It may be null, and a null
            // list is then left out of the JSON because of EmitDefaultValue=false.
            this.Jobs = jobs;
        }
        
        /// <summary>
        /// Gets or Sets Jobs
        /// </summary>
        [DataMember(Name="jobs", EmitDefaultValue=false)]
        public List<JobCancelResponseJobs> Jobs { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class JobCancelResponse {\n");
            // This prints the list's type name from List.ToString, not the job ids.
            sb.Append("  Jobs: ").Append(Jobs).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Output is indented JSON. The jobs array uses the "jobs" member name, and each
            // element is written with its own DataMember names.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as JobCancelResponse);
        }

        /// <summary>
        /// Returns true if JobCancelResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of JobCancelResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(JobCancelResponse input)
        {
            // An instance never equals null.
            if (input == null)
                return false;

            // Lists match when they are the same reference, or when both are non-null and match
            // item by item in order. Items are compared with JobCancelResponseJobs.Equals.
            return 
                (
                    this.Jobs == input.Jobs ||
                    this.Jobs != null &&
                    input.Jobs != null &&
                    this.Jobs.SequenceEqual(input.Jobs)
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
                // With Jobs null the result stays at the seed, 41. Otherwise the reference hash of
                // the list is mixed in.
                int hashCode = 41;
                // Suitable nullity checks etc, of course :)
                if (this.Jobs != null)
                    hashCode = hashCode * 59 + this.Jobs.GetHashCode();
                return hashCode;
            }
        }

    }

}
