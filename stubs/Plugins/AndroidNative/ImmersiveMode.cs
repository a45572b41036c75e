// Stand-in for the Android native plug-in's ImmersiveMode: there are no system bars to hide.
public class ImmersiveMode : SA_Singleton<ImmersiveMode> {
	public void EnableImmersiveMode() {
	}
}
