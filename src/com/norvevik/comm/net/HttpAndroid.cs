/*
 * Inherits every request method from HttpBase unchanged and adds no members.
 */
using UnityEngine;

namespace com.norvevik.comm.net
{
    public class HttpAndroid : HttpBase
    {
    }
}
