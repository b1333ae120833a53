// Stand-in for the Unity engine: marks this assembly as a stand-in.
[assembly: UnityStandIn.StandInAssembly]
