// Stand-in for the editor's level textures: the text map (Level/<name>.txt, one char a tile, first line the top row), its legend, the meteor zone grid and the boss zone map.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityPlayer
{
    public static class Level
    {
        // A map char: its pixel colour, the value GameManager's PairDictionary gives it, and the prefab it stands for.
        public sealed class Entry
        {
            public char Char; public Color Color; public int Value; public string Prefab;
            public Entry(char c, Color color, int value, string prefab) { Char = c; Color = color; Value = value; Prefab = prefab; }
        }

        // Entry 0 is GameManager's fallback for unknown colours; ground must be white (entities get a white tile under them).
        public static readonly Entry[] Legend = {
            new Entry('#', new Color(0.25f, 0.25f, 0.25f, 1), 1, @"Prefabs\Tiles\Wall"),
            new Entry('.', Color.white, 21, @"Prefabs\Tiles\Ground"),
            new Entry(':', Color.white, 21, @"Prefabs\Tiles\Ground"),          // ground that is also a meteor zone
            new Entry('~', new Color(1, 0.3f, 0, 1), 11, @"Prefabs\Environment\Lava"),
            new Entry(';', new Color(1, 0.3f, 0, 1), 11, @"Prefabs\Environment\Lava"),   // lava that is also a meteor zone
            new Entry('g', new Color(1, 0.6f, 0, 1), 22, @"Prefabs\Environment\Lava_Geyser_Bottom"),
            new Entry('r', new Color(0.5f, 0.4f, 0.3f, 1), 2, @"Prefabs\Environment\Rock"),
            new Entry('p', new Color(0.6f, 0.3f, 0.1f, 1), 3, @"Prefabs\Environment\Props\WeaponRack_prop"),
            new Entry('m', new Color(0.6f, 0.3f, 0.2f, 1), 3, @"Prefabs\Environment\Props\MineCart_prop"),
            new Entry('f', new Color(0.6f, 0.3f, 0.3f, 1), 3, @"Prefabs\Environment\Props\Forge_prop"),
            new Entry('F', new Color(0.7f, 0.2f, 0.1f, 1), 4, @"Prefabs\Environment\Surtr_Forge"),
            new Entry('@', new Color(0, 1, 0, 1), 31, @"Prefabs\Characters\Player"),
            new Entry('w', new Color(0.5f, 0.5f, 0.5f, 1), 32, @"Prefabs\Characters\Wolf"),
            new Entry('d', new Color(0.3f, 0.5f, 0.7f, 1), 33, @"Prefabs\Characters\Draugr"),
            new Entry('G', new Color(1, 0, 0, 1), 34, @"Prefabs\Characters\FireGiant"),
            new Entry('S', new Color(0.9f, 0, 0.2f, 1), 35, @"Prefabs\Characters\FireGiantSpear"),
            new Entry('A', new Color(0.8f, 0, 0.4f, 1), 36, @"Prefabs\Characters\FireGiantArmor"),
            new Entry('B', new Color(0.5f, 0, 0.5f, 1), 40, @"Prefabs\Environment\Boss_Anchor"),
        };

        public static string Name { get; private set; }
        public static string[] Rows { get; private set; }   // top row first
        public static int Size => Rows.Length;
        public static Texture2D Map { get; private set; }          // GameManager.myMaps[0]
        public static Texture2D MeteorZones { get; private set; }  // GameManager.meteorZoneGrid

        // The char at tile (x, y), y counted up from the bottom row as Unity's textures are.
        public static char At(int x, int y) => Rows[Size - 1 - y][x];
        public static Entry EntryOf(char c) => Legend.FirstOrDefault(e => e.Char == c) ?? throw new FormatException($"Level {Name}: no legend entry for '{c}'");
        public static (int x, int y) Find(char c)
        {
            for (int y = 0; y < Size; y++)
                for (int x = 0; x < Size; x++)
                    if (At(x, y) == c) return (x, y);
            throw new InvalidOperationException($"Level {Name}: no '{c}' on the map");
        }

        public static void Load(string name = "Main")
        {
            var rows = File.ReadAllLines(Locate(name)).Select(r => r.TrimEnd('\r')).Where(r => r.Length > 0).ToArray();
            if (rows.Any(r => r.Length != rows.Length)) throw new FormatException($"Level {name}: the map must be square");
            Name = name;
            Rows = rows;
            Map = new Texture2D(Size, Size) { name = name };
            MeteorZones = new Texture2D(Size, Size) { name = name + "_MeteorZones" };
            for (int y = 0; y < Size; y++)
                for (int x = 0; x < Size; x++) {
                    Map.SetPixel(x, y, EntryOf(At(x, y)).Color);
                    MeteorZones.SetPixel(x, y, At(x, y) == ':' || At(x, y) == ';' ? Color.white : Color.clear);
                }
        }

        // Boss_Controller's zoneMap: a square of 2r+1 centred on the anchor, opaque on its ground tiles.
        public static Texture2D BossZone(int r = 7)
        {
            var (bx, by) = Find('B');
            var zone = new Texture2D(2 * r + 1, 2 * r + 1) { name = "BossZone" };
            for (int i = 0; i <= 2 * r; i++)
                for (int j = 0; j <= 2 * r; j++) {
                    int x = bx - r + i, y = by - r + j;
                    bool ground = x >= 0 && y >= 0 && x < Size && y < Size && EntryOf(At(x, y)).Value == 21;
                    zone.SetPixel(i, j, ground ? Color.white : Color.clear);
                }
            return zone;
        }

        // Beside the program (copied to the output), else in the source tree above the working folder.
        static string Locate(string name)
        {
            var file = Path.Combine("Level", name + ".txt");
            foreach (var dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(Level).Assembly.Location) })
                if (dir != null && File.Exists(Path.Combine(dir, file))) return Path.Combine(dir, file);
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent) {
                var path = Path.Combine(dir.FullName, "stubs", "UnityPlayer", file);
                if (File.Exists(path)) return path;
            }
            throw new FileNotFoundException("Level map not found", file);
        }
    }
}
