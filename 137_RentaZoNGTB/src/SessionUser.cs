/*
 * Immutable record of a name and moderator flag, with value equality.
 */
namespace RentaZo.NGTB;

public sealed record SessionUser(
	string Name,
	bool IsModerator);
