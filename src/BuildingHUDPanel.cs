/*
 * Owner of the per-building HUDs. Generate destroys every stats and exchange HUD it made before,
 * then walks the world's sites in order. It clones the stats template for each site whose type has
 * a building and, with bartering on, adds an exchange clone between that site and the previous
 * one. Generate also subscribes UpdateState to incremental changes; UpdateState refreshes all HUDs
 * and the dino unlock button. GetBuildingHud finds a stats HUD by its building.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingHUDPanel : Panel
{
    public BuildingHUDStats StatsTemplate;
    public BuildingHUDExchange ExchangeTemplate;
    public DinoUnlockButton DinoUnlockButton;

    private List<BuildingHUDStats> huds = new List<BuildingHUDStats>();
    private List<BuildingHUDExchange> exchanges = new List<BuildingHUDExchange>();

    public override void Start()
    {
        base.Start();

        // Templates stay hidden; only their clones are shown.
        StatsTemplate.gameObject.SetActive(false);
        ExchangeTemplate.gameObject.SetActive(false);
    }

    public void Generate()
    {
        Game.Instance.Incremental.OnChange -= UpdateState;
        // Removing and then adding keeps a single subscription however often Generate runs.
        Game.Instance.Incremental.OnChange += UpdateState;

        for (int i = 0; i < huds.Count; i++)
        {
            Destroy(huds[i].gameObject);
        }

        huds.Clear();

        for (int i = 0; i < exchanges.Count; i++)
        {
            Destroy(exchanges[i].gameObject);
        }

        exchanges.Clear();

        BuildingSite lastSite = null;
        for (int i = 0; i < Game.Instance.World.BuildingSites.Length; i++)
        {
            BuildingSite site = Game.Instance.World.BuildingSites[i];
            BuildingType type = ResourceList<BuildingType, BuildingTypes>.ByName(site.BuildingType);
            Building building = Game.Instance.Incremental.GetBuildingOfType(type);
            if (building != null)
            {
                // Clones go under the template's parent with the template's position and rotation.
                GameObject hudObj = Instantiate(StatsTemplate.gameObject, StatsTemplate.transform.position, StatsTemplate.transform.rotation, StatsTemplate.transform.parent);
                hudObj.SetActive(true);
                hudObj.GetComponent<BuildingHUDStats>().Setup(site, building);
                huds.Add(hudObj.GetComponent<BuildingHUDStats>());

                // A trade card is added only between consecutive sites that both have buildings;
                // an empty site clears lastSite.
                if (lastSite != null && Game.Instance.Incremental.UseBartering)
                {
                    GameObject exchangeObj = Instantiate(ExchangeTemplate.gameObject, ExchangeTemplate.transform.position, ExchangeTemplate.transform.rotation, ExchangeTemplate.transform.parent);
                    exchangeObj.SetActive(true);
                    exchangeObj.GetComponent<BuildingHUDExchange>().Setup(site, lastSite);
                    exchanges.Add(exchangeObj.GetComponent<BuildingHUDExchange>());
                }
            }
            // Example: with buildings on sites A, C and D but not B, only one exchange is made,
            // and it converts D's currency into C's.
            lastSite = building != null ? site : null;
        }
    }

    public BuildingHUDStats GetBuildingHud(Building building)
    {
        for (int i = 0; i < huds.Count; i++)
        {
            // Returns null when no HUD matches, for example before Generate has run.
            if (huds[i].Building == building)
                return huds[i];
        }
        return null;
    }

    private void UpdateState()
    {
        for (int i = 0; i < huds.Count; i++)
        {
            huds[i].UpdateState();
        }

        for (int i = 0; i < exchanges.Count; i++)
        {
            exchanges[i].UpdateState();
        }

        DinoUnlockButton.UpdateState();

    }
}
