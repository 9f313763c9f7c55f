/// <summary>
/// A singleton holding which distribution target, from Target, the build is set to.
/// </summary>
public class Platform : Singleton<Platform> {
	public Target target;

	public enum Target {
		Standalone,
		Facebook,
		Kongregate,
	}
}
