// Stand-in for the curved-world shader plug-in (VacuumShaders.CurvedWorld): the global controller
// keeps the two bend values the scripts set; nothing is drawn.
namespace VacuumShaders.CurvedWorld
{
	public class CurvedWorld_GlobalController : UnityEngine.MonoBehaviour
	{
		static CurvedWorld_GlobalController instance;
		public float _V_CW_X_Bend_Size_GLOBAL;
		public float _V_CW_Y_Bend_Size_GLOBAL;

		public static CurvedWorld_GlobalController get
		{
			get
			{
				if (instance == null) instance = new UnityEngine.GameObject("CurvedWorld_GlobalController").AddComponent<CurvedWorld_GlobalController>();
				return instance;
			}
		}
	}
}

namespace VacuumShaders.CurvedWorld.Example
{
	/// <summary>The plug-in's example namespace, which the tutorial scripts import and use nothing of.</summary>
	public static class Examples { }
}
