/*
 * Holds two integer charge amounts for a purchase; no behaviour.
 */
using UnityEngine;

public class CompletedPurchaseData
{
    public int GemsCharged;
    public int BeansCharged;
}
