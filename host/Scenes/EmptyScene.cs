// "Empty Scene": the blank scene that transitionVideo loads between two scenes so the old one's assets
// can be freed; it holds only a camera.
namespace GameHost
{
	public static partial class Scenes
	{
		static partial void EmptyScene()
		{
			Camera();
		}
	}
}
