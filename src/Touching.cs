/*
 * Reports trigger contacts between objects carrying this component to a shared multiplayer
 * context, identified by integer cube ids. Initialize should run first; entries and exits are
 * ignored when no context is set or when the other collider has no Touching component.
 */
using UnityEngine;

public class Touching : MonoBehaviour {
  public MultiplayerContext context;
  public int cubeId;
  public void Initialize(MultiplayerContext context, int cubeId) {
    this.context = context;
    this.cubeId = cubeId;
  }

  void OnTriggerEnter(Collider other) {
    if (this.context == null) {
      return;
    }

    Touching otherCube = other.gameObject.GetComponent<Touching>();
    if (!otherCube) {
      return;
    }

    int otherCubeId = otherCube.cubeId;
    // Each cube in a pair raises its own start event, with its id first.
    this.context.OnTouchStart(this.cubeId, otherCubeId);
  }

  void OnTriggerExit(Collider other) {
    Touching otherCube = other.gameObject.GetComponent<Touching>();
    if (!otherCube) {
      return;
    }

    int otherCubeId = otherCube.cubeId;

    if (this.context == null) {
      return;
    }
    this.context.OnTouchFinish(this.cubeId, otherCubeId);
  }
}
