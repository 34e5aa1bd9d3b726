/*
 * Holds a JSON string and its signature; the parameterless constructor sets both to empty strings
 * rather than null.
 */
using System;
using UnityEngine;

public class PayloadAndroid
{
    public string json;
    public string signature;

    public PayloadAndroid()
    {
        json = String.Empty;
        signature = String.Empty;
    }

    public PayloadAndroid(string json, string signature)
    {
        this.json = json;
        this.signature = signature;
    }
}
