/*
 * Empty class with no members.
 */
using UnityEngine;

public class VHit {
}
