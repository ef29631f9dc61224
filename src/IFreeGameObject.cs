/// <summary>
/// A free projectile or effect ticked by GameManagerController: IUpdate each frame until
/// CanDestroy, then IDestroy once.
/// </summary>
public interface IFreeGameObject
{
    bool CanDestroy();
    void IDestroy(float delayTime);
    void IUpdate(float updateTime);
}
