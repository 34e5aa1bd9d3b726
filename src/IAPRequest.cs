/*
 * Pairs a store product id with a callback returning an int; both fields stay fixed after
 * construction.
 */
using System;
using UnityEngine;

public class IAPRequest
{
    public readonly string productId;
    public readonly Func<int> callback;

    public IAPRequest(string id, Func<int> callback)
    {
        this.productId = id;
        this.callback = callback;
    }
}
