/*
 * Editor asset that pairs each theme with a tk2d sprite collection. It also holds a shared
 * collection, a target theme hidden from the inspector, and a path for level blocks.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "ThemeCollection", menuName = "Create Theme Coll Helper", order = 0)]
public class ThemeCollectionHelper : ScriptableObject {

	public tk2dSpriteCollection SpriteCollection;

	[SubjectNerd.Utilities.Reorderable]
	public List<ThemeCollection> ThemeCollections;
    
    [System.Serializable]
    public class ThemeCollection {
        public Theme theme;
        public tk2dSpriteCollection collection;
    }

    [HideInInspector]
    public Theme targetTheme;

    public string levelBlockPath = "Assets/Resources/LevelBlocks";
}
