/*
 * Empty component deriving from Base that adds no members of its own.
 */
using UnityEngine;
using protoNet;

public class TestNet : Base {
	
}
