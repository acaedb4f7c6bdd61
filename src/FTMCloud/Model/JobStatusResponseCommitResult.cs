using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// The result of a job's commit (JobStatusResponse.CommitResult).
    /// </summary>
    [DataContract]
    public class JobStatusResponseCommitResult : IEquatable<JobStatusResponseCommitResult>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobStatusResponseCommitResult" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected JobStatusResponseCommitResult() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="JobStatusResponseCommitResult" /> class.
        /// </summary>
        /// <param name="isSuccess">isSuccess.</param>
        public JobStatusResponseCommitResult(bool isSuccess = default(bool))
        {
            this.IsSuccess = isSuccess;
        }
        
        /// <summary>
        /// Gets or Sets IsSuccess
        /// </summary>
        [DataMember(Name="isSuccess", EmitDefaultValue=true)]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class JobStatusResponseCommitResult {\n");
            sb.Append("  IsSuccess: ").Append(IsSuccess).Append("\n");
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
            return this.Equals(input as JobStatusResponseCommitResult);
        }

        /// <summary>
        /// Returns true if JobStatusResponseCommitResult instances are equal
        /// </summary>
        /// <param name="input">Instance of JobStatusResponseCommitResult to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(JobStatusResponseCommitResult input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.IsSuccess == input.IsSuccess ||
                    this.IsSuccess.Equals(input.IsSuccess)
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
                hashCode = hashCode * 59 + this.IsSuccess.GetHashCode();
                return hashCode;
            }
        }
    }
}
