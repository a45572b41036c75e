// Stand-in for the VacuumShaders shader package: Game.cs only names its namespace, which needs one type
// to exist.
namespace VacuumShaders {
	static class NamespaceAnchor {
	}
}
