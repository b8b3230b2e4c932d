/*
 * Declares a music-track enum and a Readme asset holding an icon, a title and heading, text and
 * link sections.
 */
using UnityEngine;

public enum MusicFiles
{
    None,
    DrumsOnly,
    ThemeMusic
}

public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    [System.Serializable]
    public class Section
    {
        public string heading, text, linkText, url;

    }
}
