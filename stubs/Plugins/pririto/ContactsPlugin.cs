// Stand-in for the pririto contacts plug-in: there is no address book to pick from here; invitations are recorded.
using System.Collections.Generic;
using UnityEngine;

namespace pririto.plugins {
    public static class ContactsPlugin {
        public static readonly List<string> Invitations = new List<string>();

        public static void SelectContacts(bool multiple, int minCount, int maxCount, string title, string prompt, string smsText, string emailSubject, string emailBody) {
            Invitations.Add(smsText);
            Debug.Log("ContactsPlugin: no contacts to invite from (" + title + ")");
        }
    }
}
