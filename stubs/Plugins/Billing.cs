/*
 * Stand-in for the billing plug-in (Prime31.IAP, Prime31.Utils, EtceteraAndroid), written from what
 * the scripts in src/ call. The product request answers with the products asked for; a purchase
 * always answers not purchased (unpaid).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class IAPProduct
	{
		public string productId;

		public override string ToString() { return "product " + productId; }
	}

	public static class IAP
	{
		public static void init(string key) { Debug.Log("billing: init"); }

		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			completionHandler(androidSkus.Select(id => new IAPProduct { productId = id }).ToList());
		}

		public static void purchaseConsumableProduct(string productId, Action<bool> completionHandler)
		{
			Debug.Log("billing: purchase of " + productId + " not made");
			completionHandler(false);
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			var list = obj as System.Collections.IEnumerable;
			Debug.Log(list == null ? obj : string.Join(", ", list.Cast<object>()));
		}
	}

	public static class EtceteraAndroid
	{
		public static void showProgressDialog(string title, string message) { Debug.Log("progress dialog: " + title + " " + message); }

		public static void hideProgressDialog() { Debug.Log("progress dialog hidden"); }
	}
}
