/*
 * Thin key-value helper over Application.Current.Properties, the dictionary that
 * SavePropertiesAsync persists.
 */
using System;
using Xamarin.Forms;

namespace TravelApp
{
    public class PropertiesVM
    {
        public void SetProperty(string key, object value)
        {
            // Overwrites an existing key and otherwise adds it, so repeated sets never throw on
            // duplicate keys.
            if (this.ExistsProperty(key))
                Application.Current.Properties[key] = value;
            else
                Application.Current.Properties.Add(key, value);
        }

        public object GetProperty(string key)
        {
            if (!this.ExistsProperty(key))
                return null;
            return Application.Current.Properties[key];
        }

        public bool ExistsProperty(string key)
        {
            return Application.Current.Properties.ContainsKey(key);
        }

        public bool CheckProperty(string key, object value)
        {
            if (!this.ExistsProperty(key))
                return false;

            // Absent keys give false. value must not be null because Equals is called on it, and a
            // stored true matches only a boolean true.
            return value.Equals(this.GetProperty(key));
        }
    }

}
