/*
 * Plain container for a store name, transaction id and payload string; the default constructor
 * sets all three to empty strings.
 */
using System;
using UnityEngine;

public class Receipt
{
    public string store;
    public string transactionID;
    public string payload;

    public Receipt()
    {
        store = transactionID = payload = String.Empty;
    }
    
    public Receipt(string store, string transactionID, string payload)
    {
        this.store = store;
        this.transactionID = transactionID;
        this.payload = payload;
    }
}
