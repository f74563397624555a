/*
 * Shows a purchasable world object for the generic state named by Name. Once Game is ready, it
 * subscribes to incremental change and unlock events, puts the object's prefab under m_Content,
 * and from then on shows the buy panel or the content depending on availability, unlock state and
 * affordability. Buying pays through Incremental.Buy, reveals the content after a short delay and
 * pushes the creation view. While that delay runs, m_InTransition blocks refreshes. OnDestroy
 * removes the event handlers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Playables;
using UnityEngine.Serialization;

public class GenericStateWorldObject : MonoBehaviour
{
    public string Name;

    private GenericState m_GenericState;

    [SerializeField]
    private TextSource m_StateName;
    [SerializeField]
    private TextSource m_StateCost;
    [SerializeField]
    private PlayableDirector m_TimelineIn;

    [SerializeField]
    private GameObject m_Content;
    [SerializeField]
    private Panel m_BuyPanel;
    [SerializeField]
    private Button m_BuyButton;
    [SerializeField]
    private float m_TimeShowObject = 0.5f;

    [SerializeField]
    [FormerlySerializedAs("CreatePlayableEarth")]
    private PlayableDirector m_CreatePlayableEarth;

    [SerializeField]
    [FormerlySerializedAs("CreatePlayableMoon")]
    private PlayableDirector m_CreatePlayableMoon;

    private TextMeshProUGUI m_HitBox;
    private UnityEngine.UI.Image m_BuildButtonImage;
    /// <summary>
    /// Set from a purchase until ShowObject reveals the content; UpdateState returns early
    /// meanwhile so it cannot reshow the buy panel mid-animation.
    /// </summary>
    private bool m_InTransition;

    public GenericState GenericStateRef
    {
        get
        {
            // Looked up lazily and cached, so it is resolved only after Game is ready and Name is
            // set. A prestige clears the states, so a state no longer in the list is looked up again.
            if (m_GenericState == null || !Game.Instance.Incremental.GenericStates.Contains(m_GenericState))
            {
                m_GenericState = Game.Instance.Incremental.GetGenericState(this.Name);
            }
            return m_GenericState;
        }
    }

    public GenericStateBehaviour genericBehaviour;

    public void Start()
    {
        // Runs the coroutine on Game rather than on this object, so it keeps going even if this
        // object is deactivated while waiting.
        Game.Instance.StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        while (!Game.Instance.Ready)
        {
            yield return null;
        }

        // Removing before adding leaves exactly one subscription if Init runs again; removing a
        // handler that was never added does nothing.
        Game.Instance.Incremental.OnChange -= UpdateState;
        Game.Instance.Incremental.OnChange += UpdateState;

        Game.Instance.Incremental.OnUnlock -= OnUnlock;
        Game.Instance.Incremental.OnUnlock += OnUnlock;

        m_BuyButton.onClick.AddListener(BuyGeneric);

        GameObject prefab = Game.Instance.FindGenericResourcePrefab(Name);
        GameObject building = Instantiate(prefab);
        building.name = prefab.scene.name;

        // Immediate destruction is required here; a deferred Destroy would never lower childCount
        // and the loop would not end.
        while (m_Content.transform.childCount > 0)
            DestroyImmediate(m_Content.transform.GetChild(0).gameObject);

        genericBehaviour = building.GetComponent<GenericStateBehaviour>();

        Debug.Log(genericBehaviour);

        building.transform.parent = m_Content.transform;
        building.transform.localPosition = Vector3.zero;
        building.transform.localRotation = Quaternion.identity;

        building.SetActive(true);

        // Initial refresh, since no change event may arrive before the first purchase.
        UpdateState();
    }

    // The incremental state outlives this object, so its handlers go with it.
    void OnDestroy()
    {
        if (Game.HasInstance())
        {
            Game.Instance.Incremental.OnChange -= UpdateState;
            Game.Instance.Incremental.OnUnlock -= OnUnlock;
        }
    }

    public void UpdateState()
    {
        if (!Game.Instance.Ready || m_InTransition)
        {
            return;
        }

        // Three outcomes: resource not available hides both panel and content; available but
        // locked shows the buy panel with name, price and affordability; available and unlocked
        // shows the content and hides the panel.
        if (GenericStateRef.Resource.IsAvailable(Game.Instance.Incremental))
        {
            m_Content.SetActive(GenericStateRef.Unlocked);
            if (!GenericStateRef.Unlocked)
            {
                m_BuyPanel.Show();
                {
                    // Update name.
                    m_StateName.SetString("Title", GenericStateRef.Resource.DisplayName.ToUpper());

                    // Update cost.
                    IncrementalAmount price = Game.Instance.Incremental.GetPrice(GenericStateRef.Resource.IncrementalUpgrade);
                    m_StateCost.SetBigNum("Amount", price.Amount);
                    m_StateCost.SetString("Currency", GuiHelper.CurrencySprite(price.Currency));
                    m_BuyButton.interactable = Game.Instance.Incremental.CanBuy(GenericStateRef.Resource.IncrementalUpgrade);

                    // Update raycast state
                    if (m_BuildButtonImage == null)
                    {
                        m_BuildButtonImage = m_BuyButton.GetComponent<UnityEngine.UI.Image>();
                    }
                    // The image and label stop catching pointer events while the button is not
                    // interactable, matching its state.
                    m_BuildButtonImage.raycastTarget = m_BuyButton.interactable;
                    if (m_HitBox == null)
                    {
                        m_HitBox = m_BuyButton.GetComponentInChildren<TextMeshProUGUI>();
                    }
                    m_HitBox.raycastTarget = m_BuyButton.interactable;
                }
            }
            else
            {
                m_BuyPanel.Hide();
            }
        }
        else
        {
            m_BuyPanel.Hide();
            m_Content.SetActive(false);
        }
    }

    private void BuyGeneric()
    {
        if (Game.Instance.Incremental.CanBuy(GenericStateRef.Resource.IncrementalUpgrade))
        {
            // animations
            m_InTransition = true;
            // The transition flag is set before Buy so that any OnChange raised during the
            // purchase hits UpdateState's early return.
            StartCoroutine(ShowObject());

            Game.Instance.Incremental.Buy(GenericStateRef.Resource.IncrementalUpgrade);

            // The callback given to the creation view does extra work only for the "MarsPortal"
            // state: it runs the Mars transition, shows the current housing and puts the world
            // camera at a fixed offset (0, 25, 0) and distance 124.
            Gui.Views.BuildingCreate.Push(genericBehaviour, this, () =>
            {
                if (GenericStateRef.Name == "MarsPortal")
                {
                    Game.Instance.DoMarsTransition();
                    Game.Instance.World.Housing.ShowCurrentHousing();

                    Game.Instance.WorldCamera.Scroll.Offset = new Vector3(0f, 25f, 0f);
                    Game.Instance.WorldCamera.Distance = 124f;
                }
            });
        }
    }

    private IEnumerator ShowObject()
    {
        // WaitForSeconds uses scaled time, so the 0.5 second default stretches if the time scale
        // is lowered.
        yield return new WaitForSeconds(m_TimeShowObject);
        m_BuyPanel.Hide();
        m_Content.SetActive(true);
        m_InTransition = false;
    }

    private void OnUnlock(IncrementalUpgrade upgrade)
    {
        // Only unlocks of the type this resource requires trigger a refresh.
        if (upgrade.Type == GenericStateRef.Resource.RequireType)
        {
            UpdateState();
        }
    }

    public void PlayCreate()
    {
        // Refreshes first so the content is shown or hidden before the create timeline plays.
        UpdateState();

        if (m_CreatePlayableMoon != null && Game.Instance.World.World.Name == "Moon")
        {
            m_CreatePlayableMoon.Play();
        }
        else if (m_CreatePlayableEarth != null)
        {
            m_CreatePlayableEarth.Play();
        }
    }
}
