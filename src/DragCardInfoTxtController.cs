/// <summary>
/// Singleton label that shows the dragged unit's name in yellow while a card is dragged. Hide
/// blanks the label, makes it transparent and parks it high up, and Start hides it until first use.
/// </summary>
public class DragCardInfoTxtController : PineGameObject
{
    public static DragCardInfoTxtController Instance;

    private UnityEngine.UI.Text _InfoTxt;

    protected override void Awake()
    {
        base.Awake();
        CreateSingleton(ref Instance);

        _InfoTxt = GetComponent<UnityEngine.UI.Text>();
    }

    private void Start()
    {
        this.Hide();
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void Display(string unitName)
    {
        _InfoTxt.text = PineUtil.CreateStrings(unitName);
        _InfoTxt.color = UnityEngine.Color.yellow;
    }

    public void Hide()
    {
        _InfoTxt.text = string.Empty;
        _InfoTxt.color = UnityEngine.Color.clear;
        // y 1000 keeps the label out of the way until SetPosition moves it.
        this.SetPosition(new UnityEngine.Vector3(0, 1000, 0));
    }

    public void SetPosition(UnityEngine.Vector3 position)
    {
        this.C_Transform.position = position;
    }
}
