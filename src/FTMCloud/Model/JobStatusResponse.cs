using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Answer of GET jobs/{jobID}/status: the job's state and, once committed, the version and fork
    /// the commit made or the error it ended in.
    /// </summary>
    [DataContract]
    public class JobStatusResponse : IEquatable<JobStatusResponse>
    {
        /// <summary>
        /// Defines Status
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            /// <summary>
            /// Enum Inprogress for value: inprogress
            /// </summary>
            [EnumMember(Value = "inprogress")]
            Inprogress = 1,
            
            /// <summary>
            /// Enum Applying for value: applying
            /// </summary>
            [EnumMember(Value = "applying")]
            Applying = 2,
            
            /// <summary>
            /// Enum Completed for value: completed
            /// </summary>
            [EnumMember(Value = "completed")]
            Completed = 3,
            
            /// <summary>
            /// Enum Error for value: error
            /// </summary>
            [EnumMember(Value = "error")]
            Error = 4
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JobStatusResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected JobStatusResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="JobStatusResponse" /> class.
        /// </summary>
        /// <param name="status">status.</param>
        /// <param name="commitVersion">commitVersion.</param>
        /// <param name="commitForkId">commitForkId.</param>
        /// <param name="commitError">commitError.</param>
        /// <param name="commitResult">commitResult.</param>
        public JobStatusResponse(StatusEnum? status = default(StatusEnum?), string commitVersion = default(string), string commitForkId = default(string), Error commitError = default(Error), JobStatusResponseCommitResult commitResult = default(JobStatusResponseCommitResult))
        {
            this.Status = status;
            this.CommitVersion = commitVersion;
            this.CommitForkId = commitForkId;
            this.CommitError = commitError;
            this.CommitResult = commitResult;
        }
        
        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="status", EmitDefaultValue=false)]
        public StatusEnum? Status { get; set; }

        /// <summary>
        /// Gets or Sets CommitVersion
        /// </summary>
        [DataMember(Name="commitVersion", EmitDefaultValue=false)]
        public string CommitVersion { get; set; }

        /// <summary>
        /// Gets or Sets CommitForkId
        /// </summary>
        [DataMember(Name="commitForkId", EmitDefaultValue=false)]
        public string CommitForkId { get; set; }

        /// <summary>
        /// Gets or Sets CommitError
        /// </summary>
        [DataMember(Name="commitError", EmitDefaultValue=false)]
        public Error CommitError { get; set; }

        /// <summary>
        /// Gets or Sets CommitResult
        /// </summary>
        [DataMember(Name="commitResult", EmitDefaultValue=false)]
        public JobStatusResponseCommitResult CommitResult { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class JobStatusResponse {\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  CommitVersion: ").Append(CommitVersion).Append("\n");
            sb.Append("  CommitForkId: ").Append(CommitForkId).Append("\n");
            sb.Append("  CommitError: ").Append(CommitError).Append("\n");
            sb.Append("  CommitResult: ").Append(CommitResult).Append("\n");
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
            return this.Equals(input as JobStatusResponse);
        }

        /// <summary>
        /// Returns true if JobStatusResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of JobStatusResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(JobStatusResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Status == input.Status ||
                    (this.Status != null &&
                    this.Status.Equals(input.Status))
                ) && 
                (
                    this.CommitVersion == input.CommitVersion ||
                    (this.CommitVersion != null &&
                    this.CommitVersion.Equals(input.CommitVersion))
                ) && 
                (
                    this.CommitForkId == input.CommitForkId ||
                    (this.CommitForkId != null &&
                    this.CommitForkId.Equals(input.CommitForkId))
                ) && 
                (
                    this.CommitError == input.CommitError ||
                    (this.CommitError != null &&
                    this.CommitError.Equals(input.CommitError))
                ) && 
                (
                    this.CommitResult == input.CommitResult ||
                    (this.CommitResult != null &&
                    this.CommitResult.Equals(input.CommitResult))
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
                if (this.Status != null)
                    hashCode = hashCode * 59 + this.Status.GetHashCode();
                if (this.CommitVersion != null)
                    hashCode = hashCode * 59 + this.CommitVersion.GetHashCode();
                if (this.CommitForkId != null)
                    hashCode = hashCode * 59 + this.CommitForkId.GetHashCode();
                if (this.CommitError != null)
                    hashCode = hashCode * 59 + this.CommitError.GetHashCode();
                if (this.CommitResult != null)
                    hashCode = hashCode * 59 + this.CommitResult.GetHashCode();
                return hashCode;
            }
        }
    }
}
