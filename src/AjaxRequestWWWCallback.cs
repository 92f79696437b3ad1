/*
 * Delegate type for a handler that takes a Unity WWW response as its only argument.
 */
using UnityEngine;

namespace cyberio
{
    public delegate void AjaxRequestWWWCallback(WWW response);
}
