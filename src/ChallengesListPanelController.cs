/*
 * Fills a horizontal snap scroller with one ChallengeListItem per played level and keeps only the
 * snapped item focused. PopulateList runs in Awake, so the items exist before Start points the
 * scroller's starting screen at the playing level. The snap control calls OnItemChanged, which
 * focuses the child at that index and unfocuses the rest. Closing the panel hands back to
 * UIManager and shows the banner ad again, which Start hid.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class ChallengesListPanelController : MonoBehaviour 
{
    public GameObject scrollSnap;
    public Transform scrollSnapContent;

    public GameObject sampleListItem;

    private int nextLevelIndex;

    void Awake()
    {
        // Building the items in Awake means they exist before Start sets StartingScreen and before
        // each item's own Start runs.
        PopulateList();
    }

    void Start()
    {
        Singleton<UIManager>.Instance.ShowCoinStat();
        Singleton<GameManager>.Instance.HideAdmobBannerAd();

        // Init scrollSnap starting index
        scrollSnap.GetComponent<HorizontalScrollSnap>().StartingScreen = Singleton<GameManager>.Instance.playingLevelIndex;
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Child order stands in for level index. This holds while the content holds only the items
    /// PopulateList adds, in the same order.
    /// </summary>
    public void OnItemChanged(int itemIndex)
    {
        // focus the current item, unfocus the others
        for (int i = 0; i < scrollSnapContent.childCount; ++i)
        {
            var child = scrollSnapContent.GetChild(i);

            var listItem = child.GetComponent<ChallengeListItem>();

            if (itemIndex == i)
            {
                listItem.OnFocus();
            }
            else
            {
                listItem.OnLostFocus();
            }
        }
    }

    public void OnItemChangedEnd(int itemIndex)
    {
    }

    private void PopulateList()
    {
        // Playd levels
        SokobanLevels collection = Singleton<GameManager>.Instance.playedLevelsCollection;

        int totalNumChallenges;

        // A saved total takes priority. Without one, the total is the length of the full level
        // collection.
        if (PlayerPrefs.HasKey(Constants.PrefKeyNumTotalChallenges))
        {
            totalNumChallenges = PlayerPrefs.GetInt(Constants.PrefKeyNumTotalChallenges);
        }
        else
        {
            totalNumChallenges = PuzzleLoader.GetAllLevelsCollection().levels.Length;
        }

        // num of played levels
        var numPlayedLevels = collection.levels.Length;

        for (int i = 0; i < numPlayedLevels; ++i)
        {
            var listItemObj = Instantiate(sampleListItem);
            listItemObj.transform.SetParent(scrollSnapContent);

            var listItem = listItemObj.GetComponent<ChallengeListItem>();
            listItem.transform.localScale = Vector3.one;

            // For example, i = 2 with 40 total challenges gives "# 3/40".
            listItem.idText.text = string.Format("# {0}/{1}", i + 1, totalNumChallenges);
            listItem.levelIndex = i;
        }

        // Update nextLevelIndex to be displayed on ItemChanged event
        nextLevelIndex = Singleton<GameManager>.Instance.playingLevelIndex;
    }

    public void OnButtonClose()
    {
        Singleton<UIManager>.Instance.CloseChallengesList();

        Singleton<GameManager>.Instance.ShowAdmobBannerAd();

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }
}
