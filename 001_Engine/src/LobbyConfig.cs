/*
 * Plain settings for one lobby: index, file name, remote flag, background scaling and version.
 */
namespace Engine
{
    using Definitions;
    using System;

    public class LobbyConfig
    {
        public LobbyConfig()
        {
        }

        public int Index { get; set; }
        public string Filename { get; set; }
        public bool IsRemote { get; set; }
        public bool ScaleBackground { get; set; }
        public int Version { get; set; }
    }
}
