/*
 * Empty subclass of BaseUI that adds no members of its own.
 */
using UnityEngine;

public class TestEffect : BaseUI {
}
