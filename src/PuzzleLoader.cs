/*
 * Keeps a list of played levels in played_levels.xml under the persistent data path and unlocks
 * levels one at a time. The full list comes from an easy set plus three more sets in Resources,
 * merged without duplicates. Unlocking removes the played levels from that list and appends the
 * first one left.
 */
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

public class PuzzleLoader {

	public PuzzleLoader() { }

    public static SokobanLevels GetFinishedLevelsCollection() {
        string fileName = "played_levels.xml";
        string filePath = Path.Combine(Application.persistentDataPath, fileName);
        SokobanLevels playedLevels = null;
        if (File.Exists(filePath)) {
            playedLevels = MiscUtil.LoadXMLFromPath<SokobanLevels>(filePath);
        } else {
            // On first run the played list is seeded with the first level of the merged list and
            // saved at once.
            SokobanLevels allCollections = PuzzleLoader.GetAllLevelsCollection();
            SokobanLevels.Level lvlOne = allCollections.levels[0];
            
            playedLevels = new SokobanLevels();
            playedLevels.Add(lvlOne);
            MiscUtil.SaveXMLToPath(filePath, playedLevels);
        }

        return playedLevels;
    }

	public static SokobanLevels GetAllLevelsCollection() {
        string lvlEasy = "ChallengeLevels/easy";
        List<string> folderLevels = new List<string>();
        folderLevels.Add("ChallengeLevels/set01");
        folderLevels.Add("ChallengeLevels/set02");
        folderLevels.Add("ChallengeLevels/set03");

        SokobanLevels easyCol = MiscUtil.LoadXMLFromResources<SokobanLevels>(
                lvlEasy);

		foreach (string levelFolder in folderLevels) {
			SokobanLevels collection = MiscUtil.LoadXMLFromResources<SokobanLevels>(levelFolder);

            // Add skips levels already present, so a level repeated across sets appears once.
            easyCol.AddCollection(collection);
		}
        // The merged count is saved in PlayerPrefs under PrefKeyNumTotalChallenges.
        PlayerPrefs.SetInt(Constants.PrefKeyNumTotalChallenges, easyCol.levels.Length);
        PlayerPrefs.Save();
        return easyCol;
    }

    public static void LoadNextSokobanLevel() {
        string fileName = "played_levels.xml";
        string filePath = Path.Combine(Application.persistentDataPath, fileName);
        
        SokobanLevels playedLevels = PuzzleLoader.GetFinishedLevelsCollection();
        SokobanLevels allCollections = PuzzleLoader.GetAllLevelsCollection();
        allCollections.RemoveCollection(playedLevels);
        // When every level has been played, nothing is added or saved.
        if (allCollections.levels.Length > 0) {
            SokobanLevels.Level nextLevel = allCollections.levels[0];
            playedLevels.Add(nextLevel);
            MiscUtil.SaveXMLToPath(filePath, playedLevels);
        }
    }
}
