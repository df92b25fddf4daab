/// <summary>
/// The game's states. SplashScreen comes first, so an unset begin state is the splash.
/// </summary>
public enum State
{
	SplashScreen,
	MainMenu,
	Intro,
	Gameplay,
	OutroGood,
	OutroBad
}

/// <summary>
/// Pairs a state with the component that runs it, for FlowManager's list.
/// </summary>
[System.Serializable]
public class StateLink
{
	public State State;
	public StateComponent Component;
}
