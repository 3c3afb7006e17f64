/*
 * XML-serialised list of Sokoban levels. Each level's rows are stored as repeated L elements, and
 * its size, id, solution and best score as attributes. Add and AddCollection skip duplicates, and
 * removal deletes matching levels; each change rebuilds the array through MiscUtil.
 */
using System;
using System.Xml.Serialization;

[XmlRoot("SokobanLevels")]
public class SokobanLevels {
    [XmlArray("LevelCollection"), XmlArrayItem("Level")]
    public Level[] levels;

    public SokobanLevels() { levels = new Level[] {}; }

	/// <summary>
	/// Two levels match when width, height and the rows joined by newlines are all equal; Id,
	/// Solution and Best are ignored.
	/// </summary>
	public bool Contain(Level levelToCheck) {
		for (int i = 0;i < this.levels.Length;i++) {
			string levelLines = string.Join("\n", this.levels[i].lines);
            string levelToCheckLines = string.Join("\n", levelToCheck.lines);
			if (levelToCheck.Width == this.levels[i].Width &&
               levelToCheck.Height == this.levels[i].Height &&
               levelToCheckLines.CompareTo(levelLines) == 0) {
				return true;
			}
		}
		return false;
	}

	public bool Add(Level levelToAdd) {
        if (Contain(levelToAdd)) {
            return false;
        }
        levels = MiscUtil.AddItemToArray(levels, levelToAdd);
        return true;
	}

    public void AddCollection(SokobanLevels newCollection) {
        foreach (Level level in newCollection.levels) {
            Add(level);
        }
    }

    /// <summary>
    /// Matches on rows alone, without the size check Contain uses, and removes only the first
    /// match.
    /// </summary>
    public bool Remove(Level levelToRemove) {
        for (int i = 0; i < levels.Length; i++) {
            string levelLines = string.Join("\n", levels[i].lines);
            string levelToRemoveLines = string.Join("\n", levelToRemove.lines);
            if (levelToRemoveLines.CompareTo(levelLines) == 0) {
                levels = MiscUtil.RemoveItemFromArrayAt(levels, i);
                return true;
            }
        }
        return false;
    }


    public void RemoveCollection(SokobanLevels collectionToRemove) {
        foreach (Level level in collectionToRemove.levels) {
            Remove(level);
        }
    }

	public class Level {
        [XmlAttribute("Id")]
        public string Id;
        [XmlAttribute("Width")]
        public int Width;
		[XmlAttribute("Height")]
		public int Height;
        [XmlAttribute("Solution")]
		public string Solution;
        [XmlAttribute("Best")]
        public int Best;
        [XmlElement("L")]
        public string[] lines;

        public Level() {
            Id = String.Empty;
            Width = 0;
            Height = 0;
            // Best starts at -1 when no value is loaded from the XML.
            Best = -1;
            Solution = string.Empty;
            lines = new string [] {};
        }
    }
}
