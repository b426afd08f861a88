using System;
using System.Globalization;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// MOBILE (Android and iOS)
using System.Xml;

using Random = UnityEngine.Random;

public class CountryFinder : MonoBehaviour {
	public string countryName;
	public string playerPrefsKey="Country";

	void Start () {
		Debug.Log ("#CF Start");
		DontDestroyOnLoad (gameObject);
		getGeographicalCoordinates ();		
	}

	void Update () {
		
	}	

	public void getGeographicalCoordinates(){
		StartCoroutine(GetGeographicalCoordinatesCoroutine());
	}

	// MOBILE - sample of use
	IEnumerator GetGeographicalCoordinatesCoroutine() {
		// Starts the location service.
		Input.location.Start();
		
		// Waits until the location service initializes
		int maximumWait = 20;
		while (Input.location.status == LocationServiceStatus.Initializing && maximumWait > 0) {
			yield return new WaitForSeconds(1);
			maximumWait -= 1;
		}
		// If the service did not initialize in 20 seconds this cancels location service use.
		if (maximumWait < 1) {
			Input.location.Stop ();
			yield break;
		}
		
		// If the connection failed this cancels location service use.
		if (Input.location.status == LocationServiceStatus.Failed) {
			Input.location.Stop ();
			yield break;
		}
		
		// If the last data sent was great this extracts the latitude and longitude.
		float latitude = Input.location.lastData.latitude;
		float longitude = Input.location.lastData.longitude;
		// Stops the location service if there is no need to query location updates continuously.
		Input.location.Stop ();
		
		// Creates a new request string and sends a connection through www to the reverse geocode api
		string requestString = 
			"https://maps.googleapis.com/maps/api/geocode/xml?latlng=" 
				+ latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture) + "&sensor=true";
		
		WWW www = new WWW(requestString);
		yield return www;
		
		// If the connection produced an error this function stops
		if (www.error != null) {
			yield break;
		}
		
		// If everything goes well, an xml document loads
		XmlDocument reverseGeocodeResult = new XmlDocument ();
		reverseGeocodeResult.LoadXml(www.text);
		
		// If the server says things are not ok, it stops too
		if(reverseGeocodeResult.GetElementsByTagName("status").Item(0).ChildNodes.Item(0).Value != "OK"){
			yield break;
		}
		
		// A variable to loop through
		string countryCode = null;
		bool countryFound = false;
		// Loops through the xml document with a variable to stop when the current address is a country
		foreach(XmlNode eachAddressComponent in reverseGeocodeResult.GetElementsByTagName("result").Item(0).ChildNodes){
			// Checks if we reached the address component tag
			if(eachAddressComponent.Name == "address_component"){
				// If so, we gather the information inside and loop through all of it.
				foreach(XmlNode eachAddressAttribute in eachAddressComponent.ChildNodes){
					// Everytime we find the code (signaled by short_name), 
					// we store it in the countryCode variable
					if(eachAddressAttribute.Name == "short_name"){
						countryCode = eachAddressAttribute.FirstChild.Value;
					}
					
					// The variable to stop is turned on when the component is a country
					if(eachAddressAttribute.Name == "type" 
					   && eachAddressAttribute.FirstChild.Value == "country"){
						countryFound = true;
					}	
				}
				// If the country was found, we stop lookin'
				if(countryFound)break;
			}
		}

		Debug.Log ("#CF "+countryCode);
		if (countryFound && countryCode != null) {
			PlayerPrefs.SetString(playerPrefsKey, countryCode);
			countryName = countryCode;
		} else {
			countryName = "not_located";	
		}

	}	

}
