using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Body of POST documents/specialdelete/{syncId}: the persons whose sticky notes are cleaned up.
    /// </summary>
    [DataContract]
    public class PersonIdsToCleanupInStickyNotes : IEquatable<PersonIdsToCleanupInStickyNotes>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PersonIdsToCleanupInStickyNotes" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected PersonIdsToCleanupInStickyNotes() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="PersonIdsToCleanupInStickyNotes" /> class.
        /// </summary>
        /// <param name="personIds">personIds.</param>
        public PersonIdsToCleanupInStickyNotes(List<long?> personIds = default(List<long?>))
        {
            this.PersonIds = personIds;
        }
        
        /// <summary>
        /// Gets or Sets PersonIds
        /// </summary>
        [DataMember(Name="personIds", EmitDefaultValue=false)]
        public List<long?> PersonIds { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class PersonIdsToCleanupInStickyNotes {\n");
            sb.Append("  PersonIds: ").Append(PersonIds).Append("\n");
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
            return this.Equals(input as PersonIdsToCleanupInStickyNotes);
        }

        /// <summary>
        /// Returns true if PersonIdsToCleanupInStickyNotes instances are equal
        /// </summary>
        /// <param name="input">Instance of PersonIdsToCleanupInStickyNotes to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PersonIdsToCleanupInStickyNotes input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.PersonIds == input.PersonIds ||
                    this.PersonIds != null &&
                    input.PersonIds != null &&
                    this.PersonIds.SequenceEqual(input.PersonIds)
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
                if (this.PersonIds != null)
                    hashCode = hashCode * 59 + this.PersonIds.GetHashCode();
                return hashCode;
            }
        }
    }
}
