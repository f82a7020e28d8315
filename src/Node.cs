/*
 * Grid graph node holding a position, a list of neighbours, occupied and safe flags, and a visited
 * flag and back link that callers set.
 */
using System.Collections.Generic;
using UnityEngine;

public class Node
{
    private Vector2 myPosition;

    private List<Node> myNeighbors;
    private bool visited;
    private Node backNode;
    public Node(int x, int y, int z)
    {
        // The Vector3 is converted to Vector2 on assignment, so z is dropped.
        myPosition =
            new Vector3(x, y, z);
        myNeighbors =
            new List<Node>();
    }
    public bool HasBeenVisited
    { get => visited; set => visited = value; }
    public bool IsOccupied
    { get; set; }
    public bool IsSafe
    { get; set; }

    public Vector2 Position => myPosition;

    public List<Node> Neighbors => myNeighbors;
    public Node BackNode
    { get => backNode; set => backNode = value; }
    public void AddNeighbor(Node newNeighbor)
    {
        myNeighbors.Add(newNeighbor);
    }
}
