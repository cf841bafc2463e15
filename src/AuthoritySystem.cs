using UnityEngine;
using Network;

/// <summary>
/// The authority system is responsible for updating cubes on each client
/// 
/// 
/// The two messages to the clients are 
///   1. the initial spawn messages with the starting authority index
///   2. The authority message that changes authority
///
/// Messages coming from clients are
///   1. States message, transmitting physics updates
///   2. The authority request message
///
/// Rules:
/// Updates from authorities are given preference over other rules.  That is, if the avatar proviides an update
/// even when we thought that the object belongs to a client, we apply it.
/// (Whether the clients apply the spawn/take authority messages over their own derived state is up to them; they could
///  prevent locally started animations from finishing off, eg resetting a ball to pos (0,0,0) even if it was considered
///      in game already)
/// 
/// </summary>
public struct AuthoritySystem
{
	/// <summary>
	/// Decides whether a received cube update should overwrite local state. A higher ownership
	/// sequence wins first, then a higher authority sequence; only on a tie do the server and
	/// authority rules apply. Sequences are compared with wraparound via Util.
	/// </summary>
	public static bool ShouldApplyCubeUpdate(MultiplayerContext context, int cubeId, 
		ushort ownershipSequence, ushort authoritySequence, 
		int authorityIndex, bool fromAvatar,
		int fromClientIndex, int toClientIndex){
		GameObject cube = context.GetCube(cubeId);

		// Current state
		NetworkInfo info = cube.GetComponent<NetworkInfo>();
		ushort currentOwnershipSequence = info.GetOwnershipSequence();
		ushort currentAuthoritySequence = info.GetAuthoritySequence();
		int currentAuthorityIndex = info.GetAuthorityIndex();

		// Check ownership sequence first. The ownership sequence can only ever increase
		if (Util.SequenceGreaterThan(ownershipSequence, currentOwnershipSequence)){
			return true;
		}else if (Util.SequenceLessThan(ownershipSequence, currentOwnershipSequence)){
			return false;
		}

		// Check authority sequencing next
		if(Util.SequenceGreaterThan(authoritySequence, currentAuthoritySequence)){
			return true;
		}else if(Util.SequenceLessThan(authoritySequence, currentAuthoritySequence)){
			return false;
		}

		// Game step
		if (fromClientIndex==0){
			if(authorityIndex == toClientIndex+1){
				// When applying from the server, and the authority index is pointing to this player,
				// we consider the cube confirmed.
				if(!info.IsConfirmed()){
					info.SetConfirmed();
				}
				return false;
			}else if(authorityIndex!=0 && (authorityIndex != toClientIndex+1)){
				// Avatars from the server update everyone!
				return true;
			}else if(authorityIndex == 0 && currentAuthorityIndex == toClientIndex+1){
				// Server says no owner, but this client still holds it locally, so its own state
				// is kept.
				return false;
			}else if(authorityIndex == 0 && currentAuthorityIndex == 0){
				return true;
			}
		} else {
			// A client's update counts only if it claims authority for itself and we also see that
			// client as the owner.
			if(authorityIndex != fromClientIndex+1){
				return false;
			}else if (currentAuthorityIndex == fromClientIndex+1){
				return true;
			}
		}
		return false;
	}

}
