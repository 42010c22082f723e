using UnityEngine;
using System.Collections.Generic;

public class TileMap
{
    public enum TileType
    {
        Grass,
        Sand,
        Dirt,
        Rock, // blocks walking
    };

    // map coordinates: world y = 100 - map y
    public List<Vector2> resourceSpawners = new List<Vector2>();
    public Vector2 resourceConverter;

    private Texture2D tileSheet;
    private System.Random random;
    private TileType[,] tiles;

    public TileMap(Texture2D tileSheet, uint seed)
    {
        this.tileSheet = tileSheet;
        random = new System.Random((int)seed);
    }

    // tile i of the sheet is its i-th square
    public Sprite RenderMap(int width, int height)
    {
        int size = tileSheet.height;
        Texture2D texture = new Texture2D(width * size, height * size);
        tiles = new TileType[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                tiles[x, y] = random.Next(10) == 0 ? TileType.Rock : (TileType)random.Next((int)TileType.Rock);
                texture.SetPixels(x * size, (height - 1 - y) * size, size, size, tileSheet.GetPixels((int)tiles[x, y] * size, 0, size, size));
            }
        }
        texture.Apply();

        for (int i = 0; i < 4; i++)
        {
            resourceSpawners.Add(OpenMapPoint());
        }
        resourceConverter = OpenMapPoint();
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), texture.width / 100.0f);
    }

    Vector2 OpenMapPoint()
    {
        Vector2 open = FindOpenTile(new Rect(0, 0, 100, 100), new Vector2(), 0, -1);
        return new Vector2(open.x, 100 - open.y);
    }

    public TileType GetTileType(Vector2 mapPosition)
    {
        int x = Mathf.FloorToInt(mapPosition.x * tiles.GetLength(0) / 100);
        int y = Mathf.FloorToInt(mapPosition.y * tiles.GetLength(1) / 100);
        if (x < 0 || y < 0 || x >= tiles.GetLength(0) || y >= tiles.GetLength(1))
        {
            return TileType.Rock;
        }
        return tiles[x, y];
    }

    public bool IsOpen(Vector2 mapPosition)
    {
        return GetTileType(mapPosition) != TileType.Rock;
    }

    // an open tile's centre in world coordinates; tries -1: until found
    public Vector2 FindOpenTile(Rect range, Vector2 avoid, int avoidRange, int tries)
    {
        float tileWidth = 100.0f / tiles.GetLength(0);
        float tileHeight = 100.0f / tiles.GetLength(1);
        for (int i = 0; tries < 0 || i < tries; i++)
        {
            float x = (Mathf.FloorToInt((range.x + (float)random.NextDouble() * range.width) / tileWidth) + 0.5f) * tileWidth;
            float y = (Mathf.FloorToInt((range.y + (float)random.NextDouble() * range.height) / tileHeight) + 0.5f) * tileHeight;
            Vector2 centre = new Vector2(x, y);
            if (range.Contains(centre) && IsOpen(new Vector2(x, 100 - y)) && Vector2.Distance(centre, avoid) >= avoidRange)
            {
                return centre;
            }
        }
        return new Vector2(Mathf.Infinity, Mathf.Infinity);
    }
}
