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

public enum category {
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
	forward,
	none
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

public enum JobType {
	Passenger,
	Goods
}

/// <summary>
/// Each value is the MenuList index of its screen (UIManager.DrawMenu). downloadmanagerlist and
/// downloadmanagerdetails are pages of the store (5) and none marks "opened from the main menu";
/// those have no screen of their own.
/// </summary>
public enum MenuType {
	mainMenu,
	EngineSelectionMenu,
	CompartmentSelectionMenu,
	quickmode,
	options,
	downloadManager,
	careerSelection,
	careerLevelSelection,
	routeSelection,
	express,
	downloadmanagerlist,
	downloadmanagerdetails,
	LoadingScreen,
	downloadList,
	driveSelection,
	none
}

public enum MotiveType {
	diesel,
	electric
}

/// <summary>
/// no_path is 0, so a newly added path finder starts with no path.
/// </summary>
public enum PathFinderState {
	no_path,
	partial_path,
	full_path
}

public enum PlatFormPosition {
	left,
	right
}

public enum PlatformType {
	passenger,
	goods,
	both
}

public enum PlayerPathStatus {
	no_path,
	in_path,
	signal_missed,
	station_missed
}

public enum PlayerState {
	running,
	stopping
}

/// <summary>
/// not_refreshed is 0, so a new train is searched for on the first refresh.
/// </summary>
public enum RefreshState {
	not_refreshed,
	recently_refreshed,
	needs_refresh
}

public enum RenderCamView {
	aerial,
	cabin
}

public enum SignalAssign {
	NoSignalAssigned,
	SignalAssigned,
	NextSignalFound
}

/// <summary>
/// Indexes InputController.signal_mat and MessagingSystem.textposition: Red 0, Yellow 1, Green 2.
/// </summary>
public enum SignalState {
	Red,
	Yellow,
	Green
}

/// <summary>
/// Tier1 is 0, the built-in route.
/// </summary>
public enum Tier {
	Tier1
}

/// <summary>
/// The first four index the per-kind item slots (TrainController.track_item), so trackchange 0,
/// speedlimit 1, station 2 and Signal 3 must keep their places.
/// </summary>
public enum TrackItemType {
	trackchange,
	speedlimit,
	station,
	Signal,
	Train,
	Compartment
}

public enum TrainType {
}
