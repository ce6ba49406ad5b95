using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row in the in-game item list, showing an item's sprite, name, description and held count
/// with a localized label. The list controller passes itself in through SetUseItemController, and
/// pressing the row asks that controller to open the use confirmation for this row's item.
/// </summary>
public class UseItemButton : MonoBehaviour
{

    public Image img;
    public Text nameText;
    public Text contents;
    public Text possessedText;
    public Text possessedTitle;

    Item item;
    UseItemContorller uic;

    // Use this for initialization
    void Start()
    {
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            possessedTitle.text = "所持";
        }
        else
        {
            possessedTitle.text = "Possessed";
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetUseItemController(UseItemContorller u)
    {
        uic = u;
    }

    public void SetItem(Item i, int possessedCount)
    {
        item = i;

        img.sprite = item.sprite;
        nameText.text = item.itemName;
        contents.text = item.effectContents;
        this.possessedText.text = possessedCount.ToString();
    }

    public void UseItem()
    {
        uic.OpenUseMessage(item);
    }
}
