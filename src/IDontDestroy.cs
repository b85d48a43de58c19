/// <summary>
/// A manager or factory that lives across scene changes. SceneManager tells it when a scene is
/// left and when the next one is entered.
/// </summary>
public interface IDontDestroy
{
    void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to);

    void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to);
}
