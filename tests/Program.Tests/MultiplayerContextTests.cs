using UnityEngine;
using Xunit;

/// <summary>
/// MultiplayerContext applies a received cube state only where AuthoritySystem allows it.
/// </summary>
public class MultiplayerContextTests : EngineTest
{
	// Two cubes with a body and a NetworkInfo, as the context's derived class makes them.
	class TwoCubeContext : MultiplayerContext
	{
		protected override void CreatePlayers()
		{
			for (int i = 0; i < players.Length; i++)
			{
				players[i] = new GameObject("Cube " + i, typeof(Rigidbody), typeof(NetworkInfo));
				players[i].GetComponent<NetworkInfo>().Initialize(this, i, 0);
			}
		}

		protected override void DestroyPlayers()
		{
		}

		protected override void InitializeCubePositionData()
		{
		}
	}

	[Fact]
	public void GuestTakesHostStatesOnlyForCubesItDoesNotOwn()
	{
		MultiplayerContextConfiguration configuration = new MultiplayerContextConfiguration();
		configuration.NumCubes = 2;
		TwoCubeContext guest = new GameObject("Guest").AddComponent<TwoCubeContext>();
		guest.SetInitialValues(configuration);
		guest.Initialize(1);
		guest.Materialize();
		NetworkInfo own = guest.GetCube(0).GetComponent<NetworkInfo>();
		NetworkInfo hosts = guest.GetCube(1).GetComponent<NetworkInfo>();
		guest.TakeAuthorityOverObject(own);
		hosts.SetAuthorityIndex(0);

		// The host sends both cubes at 5 m, as its own, with the sequences it knows.
		int[] cubeIds = { 0, 1 };
		CubeState[] states = new CubeState[2];
		for (int i = 0; i < 2; i++)
		{
			states[i].active = true;
			states[i].authorityIndex = 1;
			states[i].position_x = 500;
			states[i].rotation_largest = 3;
			states[i].rotation_a = states[i].rotation_b = states[i].rotation_c = 256;
		}
		guest.ApplyCubeStateUpdates(2, ref cubeIds, ref states, 0, 1, false);

		Assert.Equal(Vector3.zero, guest.GetCube(0).transform.position);
		Assert.Equal(2, own.GetAuthorityIndex());
		Assert.Equal(new Vector3(5f, 0f, 0f), guest.GetCube(1).transform.position);
		Assert.Equal(new Vector3(5f, 0f, 0f), hosts.LastPosition);

		// Once the host sends the guest's cube back as the guest's, the claim is confirmed and the
		// guest keeps its own state.
		states[0].authorityIndex = 2;
		states[0].authoritySequence = own.GetAuthoritySequence();
		Assert.False(own.IsConfirmed());
		guest.ApplyCubeStateUpdates(1, ref cubeIds, ref states, 0, 1, false);
		Assert.True(own.IsConfirmed());
		Assert.Equal(Vector3.zero, guest.GetCube(0).transform.position);
	}
}
