/*
 * Names the five enemy kinds as an enum with default values zero to four.
 */
using UnityEngine;

public enum EnemyType { Skeleton, Rabbit, Mummy, Vampire, Crab }
