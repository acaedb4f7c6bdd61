using System.Collections.Generic;

namespace Sync.JALTALOR
{
  /// <summary>
  /// Outcome of one sharing operation on a named tree for the given emails.
  /// </summary>
  public class TreeSharingOperationCompletedEventArgs
  {
    public string TreeName { get; set; }
    public bool Success { get; set; }
    public TreeSharingOperations Operation { get; set; }
    public IEnumerable<string> Emails { get; set; }
    public TreeSharingOperationFailureCauses FailureCause { get; set; }
  }

  /// <summary>
  /// Why a sharing operation failed; None when it succeeded.
  /// </summary>
  public enum TreeSharingOperationFailureCauses
  {
    None,
    Unknown,
    InvitationCountLimitExceeded
  }
}
