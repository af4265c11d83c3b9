/*
 * Road type that relies entirely on RoadBase, adding no members of its own.
 */
using UnityEngine;
using PathologicalGames;

public class StaticRoad : RoadBase
{
}
