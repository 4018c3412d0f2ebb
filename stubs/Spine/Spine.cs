// Stand-in for the Spine runtime: CheckPointFlag imports Spine.Unity but uses nothing from it.
namespace Spine.Unity { }
