using UnityEngine;

//------------------------------------------------------------------------------
// MainScene : the first scene, built as Unity loads it: the manager objects under
// the names their Inst getters find. What their prefabs also carry is in the data files
// of the MainScene folder beside this class.
//------------------------------------------------------------------------------
public static class MainScene
{
    // the folder of the prefab data beside this class, under Application.dataPath
    public const string PrefabDataPath = "Script/Client/MainScene";

    public static void Build()
    {
        Add<Const>("Const");
        Add<ColorManager>("ColorManager");
        Add<UserData>("UserData");
        Add<SoundManager>("SoundManager");
        Add<PopupManager>("PopupManager");
        Add<NetworkManager>("NetworkManager");
        Add<ProtocolManager>("ProtocolManager");
        Add<Prime31.IABManager>("IABManager");
        Add<FadeInOutManager>("FadeInOutManager");
        Add<AdwareManager>("AdwareManager");
        Add<FacebookManager>("FacebookManager");
        Add<GCMManager>("GCMManager");
        Add<TapjoyUnity.Internal.TapjoyUnityInit>("TapjoyUnity");
        Add<SystemManager>("SystemManager");
        Add<StageManager>("StageManager");
    }

    private static T Add<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        return go.AddComponent<T>();
    }
}
