using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Client-side error log of a job (POST jobs/{jobID}/submitLog).
    /// </summary>
    [DataContract]
    public class JobSubmitLogRequest : IEquatable<JobSubmitLogRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobSubmitLogRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected JobSubmitLogRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="JobSubmitLogRequest" /> class.
        /// </summary>
        /// <param name="message">message.</param>
        /// <param name="sqlError">sqlError.</param>
        /// <param name="stackTrace">stackTrace.</param>
        public JobSubmitLogRequest(string message = default(string), long? sqlError = default(long?), string stackTrace = default(string))
        {
            this.Message = message;
            this.SqlError = sqlError;
            this.StackTrace = stackTrace;
        }
        
        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [DataMember(Name="message", EmitDefaultValue=false)]
        public string Message { get; set; }

        /// <summary>
        /// Gets or Sets SqlError
        /// </summary>
        [DataMember(Name="sqlError", EmitDefaultValue=false)]
        public long? SqlError { get; set; }

        /// <summary>
        /// Gets or Sets StackTrace
        /// </summary>
        [DataMember(Name="stackTrace", EmitDefaultValue=false)]
        public string StackTrace { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class JobSubmitLogRequest {\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
            sb.Append("  SqlError: ").Append(SqlError).Append("\n");
            sb.Append("  StackTrace: ").Append(StackTrace).Append("\n");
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
            return this.Equals(input as JobSubmitLogRequest);
        }

        /// <summary>
        /// Returns true if JobSubmitLogRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of JobSubmitLogRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(JobSubmitLogRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Message == input.Message ||
                    (this.Message != null &&
                    this.Message.Equals(input.Message))
                ) && 
                (
                    this.SqlError == input.SqlError ||
                    (this.SqlError != null &&
                    this.SqlError.Equals(input.SqlError))
                ) && 
                (
                    this.StackTrace == input.StackTrace ||
                    (this.StackTrace != null &&
                    this.StackTrace.Equals(input.StackTrace))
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
                if (this.Message != null)
                    hashCode = hashCode * 59 + this.Message.GetHashCode();
                if (this.SqlError != null)
                    hashCode = hashCode * 59 + this.SqlError.GetHashCode();
                if (this.StackTrace != null)
                    hashCode = hashCode * 59 + this.StackTrace.GetHashCode();
                return hashCode;
            }
        }
    }
}
