/*
 * Plain data holder for an item's id, name, lv, sale, icon and cmd.
 */
using UnityEngine;

public class ConItem
{
    public int id;

    public string name;

    public int lv;

    public int sale;

    public string icon;

    public string cmd;
}
