/// <summary>
/// Reasons for a persistent player data event, sent as one byte.
/// </summary>
public enum EnumPersistentPlayerDataReason : byte {
	New,
	Login,
	ACL_Invite,
	ACL_AcceptedInvite,
	ACL_DeclinedInvite,
	ACL_Removed
}
