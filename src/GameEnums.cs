public enum AIState {
	run,
	stop,
	signalStop,
	approachingStation,
	approchingTrackchanger,
	inTrackchanger
}

public enum AITraffic {
	Low,
	Medium,
	High
}

public enum AlertType {
	upcoming_signal,
	upcoming_trackchange,
	speedlimit,
	trainspeed,
	next_station,
	upcoming_speedlimit_dist,
	acceleration,
	upcoming_speedlimit_number,
	message
}

/// <summary>
/// none is last, not 0; a default-initialised value reads as engine.
/// </summary>
public enum AssetBundleType {
	engine,
	coach,
	chapter,
	sound,
	route,
	express,
	none
}

public enum AssetDownloadState {
	Downloading,
	Not_downloading
}

public enum AssetSource {
	built_in,
	external
}

public enum BundleType {
	Permanent,
	Temporary,
	Manual
}

public enum ButtonType {
	express,
	custom
}

public enum CheckResult {
	not_downloaded,
	downloaded,
	update_available
}

public enum CoachType {
	Passenger,
	Goods
}

/// <summary>
/// backward is 0, so an unset Direction field, such as a signal's, reads as backward.
/// </summary>
public enum Direction {
	backward,
	forward
}

public enum DoorState {
	open,
	close
}

public enum DownloadState {
	built_in,
	not_downloaded,
	fully_downloaded
}

public enum ExpressType {
	important,
	oridinary
}

/// <summary>
/// Declared in rising difficulty, VeryEasy 0 to VeryHard 4.
/// </summary>
public enum GameDifficulty {
	VeryEasy,
	Easy,
	Normal,
	Hard,
	VeryHard
}

public enum GameMode {
	playnow,
	custom_mode,
	express_mode,
	career_mode
}

public enum GameState {
	playing,
	gameover,
	neutral
}
