/*
 * Pairs two facing wall cannons that share one projectile and fire it back and forth. Construction
 * loads the projectile on a random side and gives the other side the same object; Pulse fires from
 * the active side and, on success, switches sides.
 */
using System;
using UnityEngine;

public class DangerPair
{
    private WallGenerator[] gens;
    private int _activeIndex;


    public DangerPair(WallGenerator first, WallGenerator second)
    {
        gens = new WallGenerator[2];
        gens[0] = first;
        gens[1] = second;

        RandomIndex();
    }

    public DangerPair(GameObject first, GameObject second)
    {
        gens = new WallGenerator[2];

        gens[0] = first.GetComponent<WallGenerator>();
        gens[1] = second.GetComponent<WallGenerator>();

        RandomIndex();
    }

    private void RandomIndex()
    {
        _activeIndex = UnityEngine.Random.Range(0, gens.Length);
        gens[gens.Length - 1 - _activeIndex].ActiveDanger = gens[_activeIndex].LoadDanger();
    }

    public bool Pulse()
    {
        int i = _activeIndex;
        // Not normalised, so the launch force grows with the distance between the two cannons.
        Vector3 dir = gens[gens.Length - 1 - i].transform.position - gens[i].transform.position;

        if (gens[i].Fire(dir))
        {
            _activeIndex = gens.Length - 1 - i;
            return true;
        }

        return false;
    }
}
