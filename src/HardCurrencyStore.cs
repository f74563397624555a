using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Diamond store: one item per pack of IAPs.Packs.
/// </summary>
public class HardCurrencyStore : Panel
{
    public HardCurrencyStoreItem ItemTemplate;
    public Button CloseButton;

    private List<HardCurrencyStoreItem> items = new List<HardCurrencyStoreItem>();

    public override void Start()
    {
        base.Start();
        CloseButton.onClick.AddListener(Pop);

        // The template is hidden and cloned once per pack, under the template's parent.
        ItemTemplate.gameObject.SetActive(false);

        foreach (var pack in IAPs.Packs)
        {
            var item = Instantiate(
                ItemTemplate.gameObject,
                ItemTemplate.transform.position,
                ItemTemplate.transform.rotation,
                ItemTemplate.transform.parent)
            .GetComponent<HardCurrencyStoreItem>();
            // Named after its pack, so each item has a path of its own.
            item.name = pack.ReferenceName;
            item.gameObject.SetActive(true);
            item.Setup(pack);
            items.Add(item);
        }
    }

    public override void Show()
    {
        base.Show();
        // Prices are read on each show since store prices may load after Start.
        for (int i = 0; i < items.Count; i++)
        {
            items[i].UpdatePrice();
        }
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton() => Pop();
}
