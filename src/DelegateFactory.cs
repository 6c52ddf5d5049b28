	/// <summary>
	/// Maps delegate types to factories that wrap a Lua function, optionally with a self table, in
	/// a delegate of exactly that type, so Lua functions can be passed where C#, Unity and DOTween
	/// code expects typed callbacks. The static constructor fills dict through Register.
	/// CreateDelegate looks up the requested type and either rebinds a wrapper that the function's
	/// LuaState already returns, or calls the factory and records the new wrapper with that state.
	/// Each factory picks a nested LuaDelegate subclass whose Call or CallWithSelf method fits the
	/// delegate signature, stores that method in the wrapper's method field and returns the bound
	/// delegate; a null function gets a do-nothing delegate instead. The wrappers push arguments
	/// onto the Lua stack, run a protected call and convert any single result back to the CLR type,
	/// while RemoveDelegate takes a Lua-backed entry out of a multicast delegate and hands the
	/// wrapper's Lua references to DelayDispose.
	/// </summary>
	public static class DelegateFactory
{
    /// <summary>
    /// Signature shared by every factory in dict. It takes the Lua function to wrap and an optional
    /// self table, plus flag, which selects the CallWithSelf binding when true and the plain Call
    /// binding when false. The result is typed as System.Delegate, but it must be an instance of
    /// the registered key type, because CreateDelegate returns it to callers unchanged.
    /// </summary>
    public delegate System.Delegate DelegateValue(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag);

    /// <summary>
    /// Registry keyed by the exact delegate Type. A lookup does not walk base types or open
    /// generics, so DOGetter&lt;float&gt; and DOGetter&lt;int&gt; each need their own entry. The
    /// field is public and static, so entries added elsewhere stay visible until the next Register
    /// call clears them.
    /// </summary>
    public static System.Collections.Generic.Dictionary<System.Type, DelegateFactory.DelegateValue> dict;


    /// <summary>
    /// Runs once, before the first use of DelegateFactory, so dict exists and is filled before any
    /// CreateDelegate call reaches TryGetValue.
    /// </summary>
    static DelegateFactory()
    {
        // The dictionary has to exist before Register runs, because Register starts by calling
        // Clear on it.
        dict = new System.Collections.Generic.Dictionary<System.Type, DelegateFactory.DelegateValue>();
        Register();
    }


    /// <summary>
    /// Rebuilds the registry from the fixed list below. Each Add pairs a delegate type with the
    /// factory method of the matching name, and that factory must return exactly that type.
    /// Otherwise the rebinding in CreateDelegate would fail when Delegate.CreateDelegate checks the
    /// stored method against the type.
    /// </summary>
    [LuaInterface.NoToLuaAttribute]
    public static void Register()
    {
        // Dictionary.Add throws ArgumentException on a duplicate key. Clearing first is what lets
        // Register run again after the static constructor has already filled dict. A type listed
        // twice in the Adds below would still throw.
        dict.Clear();
        // System.Action and UnityAction have the same parameterless void shape but are distinct
        // Types, so each gets its own entry and factory.
        dict.Add(typeof(System.Action), new DelegateFactory.DelegateValue(System_Action));
        dict.Add(typeof(UnityEngine.Events.UnityAction), new DelegateFactory.DelegateValue(UnityEngine_Events_UnityAction));
        dict.Add(typeof(DG.Tweening.TweenCallback), new DelegateFactory.DelegateValue(DG_Tweening_TweenCallback));
        // DOTween getter and setter delegates follow, one pair for each value type they are closed
        // over. Every closed generic instantiation is a separate key: DOGetter<float> does not
        // serve a request for DOGetter<double>.
        dict.Add(typeof(DG.Tweening.Core.DOGetter<System.Single>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_float));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<System.Single>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_float));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<System.Int32>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_int));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<System.Int32>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_int));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<System.UInt32>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_uint));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<System.UInt32>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_uint));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<System.Int64>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_long));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<System.Int64>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_long));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<System.UInt64>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_ulong));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<System.UInt64>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_ulong));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<System.String>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_string));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<System.String>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_string));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<UnityEngine.Vector2>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_UnityEngine_Vector2));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<UnityEngine.Vector2>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_UnityEngine_Vector2));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<UnityEngine.Vector3>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_UnityEngine_Vector3));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<UnityEngine.Vector3>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_UnityEngine_Vector3));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<UnityEngine.Vector4>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_UnityEngine_Vector4));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<UnityEngine.Vector4>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_UnityEngine_Vector4));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<UnityEngine.Quaternion>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_UnityEngine_Quaternion));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<UnityEngine.Quaternion>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_UnityEngine_Quaternion));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<UnityEngine.Color>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_UnityEngine_Color));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<UnityEngine.Color>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_UnityEngine_Color));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<UnityEngine.Rect>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_UnityEngine_Rect));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<UnityEngine.Rect>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_UnityEngine_Rect));
        dict.Add(typeof(DG.Tweening.Core.DOGetter<UnityEngine.RectOffset>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOGetter_UnityEngine_RectOffset));
        dict.Add(typeof(DG.Tweening.Core.DOSetter<UnityEngine.RectOffset>), new DelegateFactory.DelegateValue(DG_Tweening_Core_DOSetter_UnityEngine_RectOffset));
        // Unity engine callback types. Their wrappers push Unity objects, arrays and the LogType
        // enum as arguments.
        dict.Add(typeof(UnityEngine.Camera.CameraCallback), new DelegateFactory.DelegateValue(UnityEngine_Camera_CameraCallback));
        dict.Add(typeof(UnityEngine.Application.LogCallback), new DelegateFactory.DelegateValue(UnityEngine_Application_LogCallback));
        dict.Add(typeof(UnityEngine.AudioClip.PCMReaderCallback), new DelegateFactory.DelegateValue(UnityEngine_AudioClip_PCMReaderCallback));
        dict.Add(typeof(UnityEngine.AudioClip.PCMSetPositionCallback), new DelegateFactory.DelegateValue(UnityEngine_AudioClip_PCMSetPositionCallback));
        dict.Add(typeof(UnityEngine.RectTransform.ReapplyDrivenProperties), new DelegateFactory.DelegateValue(UnityEngine_RectTransform_ReapplyDrivenProperties));
        dict.Add(typeof(UnityEngine.UI.InputField.OnValidateInput), new DelegateFactory.DelegateValue(UnityEngine_UI_InputField_OnValidateInput));
        // From here on the entries cover delegate types declared in the program's own namespaces,
        // with System.Action<WWW> and UnityAction<AudioClip> mixed in between them.
        dict.Add(typeof(com.norvevik.ui.entity.CheckBotton.CheckBottonDelegate), new DelegateFactory.DelegateValue(com_norvevik_ui_entity_CheckBotton_CheckBottonDelegate));
        dict.Add(typeof(com.norvevik.ui.entity.CheckBottonGroup.CheckBottonGroupDelegate), new DelegateFactory.DelegateValue(com_norvevik_ui_entity_CheckBottonGroup_CheckBottonGroupDelegate));
        dict.Add(typeof(com.norvevik.ui.entity.TouchEventEntity.OnTouchEventEntityDelegate), new DelegateFactory.DelegateValue(com_norvevik_ui_entity_TouchEventEntity_OnTouchEventEntityDelegate));
        dict.Add(typeof(com.norvevik.util.HttpUtil.HttpDelegateBoolString), new DelegateFactory.DelegateValue(com_norvevik_util_HttpUtil_HttpDelegateBoolString));
        dict.Add(typeof(com.norvevik.util.HttpUtil.HttpDelegateBoolBytesInt), new DelegateFactory.DelegateValue(com_norvevik_util_HttpUtil_HttpDelegateBoolBytesInt));
        dict.Add(typeof(System.Action<UnityEngine.WWW>), new DelegateFactory.DelegateValue(System_Action_UnityEngine_WWW));
        dict.Add(typeof(com.norvevik.util.Utils.AsyncEventCondition), new DelegateFactory.DelegateValue(com_norvevik_util_Utils_AsyncEventCondition));
        dict.Add(typeof(com.norvevik.util.Utils.AsyncEventComplete), new DelegateFactory.DelegateValue(com_norvevik_util_Utils_AsyncEventComplete));
        dict.Add(typeof(UnityEngine.Events.UnityAction<UnityEngine.AudioClip>), new DelegateFactory.DelegateValue(UnityEngine_Events_UnityAction_UnityEngine_AudioClip));
        dict.Add(typeof(com.norvevik.util.AssertUtil.LoadAvatarDelegate), new DelegateFactory.DelegateValue(com_norvevik_util_AssertUtil_LoadAvatarDelegate));
        dict.Add(typeof(com.norvevik.util.AssertUtil.LoadSpriteDelegate), new DelegateFactory.DelegateValue(com_norvevik_util_AssertUtil_LoadSpriteDelegate));
        dict.Add(typeof(com.norvevik.util.AssertUtil.OnLoadSceneAsyncDelegate), new DelegateFactory.DelegateValue(com_norvevik_util_AssertUtil_OnLoadSceneAsyncDelegate));
    }


    /// <summary>
    /// Builds a delegate of type t that calls func without a self table. An unregistered type
    /// throws a LuaException that names the type. A null func yields the factory's do-nothing
    /// delegate, and nothing is recorded in any LuaState. Otherwise the LuaState that owns func is
    /// asked for an existing wrapper. A hit is rebound to t through its stored method; a miss
    /// builds a new wrapper and records it with AddLuaDelegate, so later lookups through
    /// GetLuaDelegate can find it.
    /// </summary>
    [LuaInterface.NoToLuaAttribute]
    public static System.Delegate CreateDelegate(System.Type t, LuaInterface.LuaFunction func = null)
    {
        DelegateFactory.DelegateValue dv = null;

        // The key must match t exactly. A request for a delegate type missing from the Register
        // list, such as Action<int>, fails here even though plain Action is registered.
        if (!dict.TryGetValue(t, out dv))
        {
            // LuaMisc.GetTypeName supplies the type name that appears in the message. The method
            // stops here, so no state lookup happens for unregistered types.
            throw new LuaInterface.LuaException(string.Format("Delegate {0} not register", LuaInterface.LuaMisc.GetTypeName(t)));
        }

        if (func != null)
        {
            // Wrapper lookup and registration both go through the state that owns func, so a
            // wrapper recorded in one LuaState is looked up only in that state.
            LuaInterface.LuaState state = func.GetLuaState();
            LuaInterface.LuaDelegate target = state.GetLuaDelegate(func);

            if (target != null)
            {
                // Rebinding path: a fresh delegate of type t is bound to the existing wrapper and
                // the method its factory recorded, which is Call or CallWithSelf.
                // Delegate.CreateDelegate throws if that method's signature does not fit t, for
                // example when the wrapper was built for a different delegate type with other
                // parameters.
                return System.Delegate.CreateDelegate(t, target, target.method);
            }

            // flag is false, so the factory binds the wrapper's Call method, which never pushes a
            // self table.
            System.Delegate d = dv(func, null, false);

            // The factory returns an instance delegate over its wrapper, so Target is the nested
            // LuaDelegate subclass object. That wrapper, not the delegate, is what the state
            // records.
            target = d.Target as LuaInterface.LuaDelegate;
            state.AddLuaDelegate(target, func);
            return d;
        }
        else
        {
            // With no function the factory returns its fallback delegate. That delegate's target
            // is not a LuaDelegate, so nothing is recorded and RemoveDelegate cannot later match
            // it against a Lua function.
            return dv(func, null, false);
        }
    }


    /// <summary>
    /// Same flow as the overload above, but the lookup and recording use both func and self, and
    /// the factory is called with flag true. The resulting delegate runs CallWithSelf, which passes
    /// self to the Lua function as its first argument. When func is null, self is ignored, because
    /// every factory tests func before it looks at flag.
    /// </summary>
    [LuaInterface.NoToLuaAttribute]
    public static System.Delegate CreateDelegate(System.Type t, LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
    {
        DelegateFactory.DelegateValue dv = null;

        // Unregistered types fail before self is examined, just as in the overload without self.
        if (!dict.TryGetValue(t, out dv))
        {
            throw new LuaInterface.LuaException(string.Format("Delegate {0} not register", LuaInterface.LuaMisc.GetTypeName(t)));
        }

        if (func != null)
        {
            LuaInterface.LuaState state = func.GetLuaState();
            // Self takes part in the lookup, matching the AddLuaDelegate call below, which records
            // the wrapper under the same func and self pair.
            LuaInterface.LuaDelegate target = state.GetLuaDelegate(func, self);

            if (target != null)
            {
                // The rebound delegate uses whichever method the wrapper recorded; a wrapper built
                // with flag true recorded CallWithSelf.
                return System.Delegate.CreateDelegate(t, target, target.method);
            }

            // flag true makes the factory construct the wrapper with self and bind CallWithSelf.
            System.Delegate d = dv(func, self, true);

            target = d.Target as LuaInterface.LuaDelegate;
            // Recorded with self, so the GetLuaDelegate(func, self) lookup above can match it on a
            // later request.
            state.AddLuaDelegate(target, func, self);
            return d;
        }
        else
        {
            // A null func still produces the plain fallback delegate, and the self table is
            // dropped.
            return dv(func, self, true);
        }
    }


    /// <summary>
    /// Removes from obj the first invocation-list entry whose LuaDelegate wraps func, then queues
    /// func for disposal through its LuaState. The scan goes from the start of the list and stops
    /// at the first match, so a function subscribed twice needs two calls. When nothing matches,
    /// obj is returned unchanged. Both obj and func are dereferenced before the loop, so neither
    /// may be null.
    /// </summary>
    [LuaInterface.NoToLuaAttribute]
    public static System.Delegate RemoveDelegate(System.Delegate obj, LuaInterface.LuaFunction func)
    {
        // The state is taken from func before the scan and is used only if a matching entry is
        // found.
        LuaInterface.LuaState state = func.GetLuaState();
        // GetInvocationList returns a separate array, so reassigning obj inside the loop does not
        // disturb the entries being scanned.
        System.Delegate[] ds = obj.GetInvocationList();

        for (int i = 0; i < ds.Length; i++)
        {
            // Entries created outside these factories, such as ordinary C# methods, have no
            // LuaDelegate target and are skipped.
            LuaInterface.LuaDelegate ld = ds[i].Target as LuaInterface.LuaDelegate;

            // Entries are matched on the wrapper's func field alone. self is not compared, so a
            // wrapper created with a self table also matches.
            if (ld != null && ld.func == func)
            {
                // Delegate.Remove returns null when the removed entry was the only one, so callers
                // can receive null back from this method.
                obj = System.Delegate.Remove(obj, ds[i]);
                // This overload hands only the function reference to DelayDispose. The wrapper's
                // self table is not passed.
                state.DelayDispose(ld.func);
                // Only one entry is removed per call.
                break;
            }
        }

        // The returned delegate replaces the caller's old one; the obj passed in is not changed,
        // because delegates are immutable.
        return obj;
    }


    /// <summary>
    /// Removes dg from obj. If dg does not target a LuaDelegate, it is an ordinary delegate and
    /// plain Delegate.Remove applies. Otherwise the list is scanned for an entry whose wrapper
    /// compares equal to dg's wrapper, using ld == remove on the wrappers rather than on the
    /// delegates. That entry is removed, and both the wrapper's func and self are queued with
    /// DelayDispose.
    /// </summary>
    [LuaInterface.NoToLuaAttribute]
    public static System.Delegate RemoveDelegate(System.Delegate obj, System.Delegate dg)
    {
        // dg must not be null; its Target decides which of the two paths is taken.
        LuaInterface.LuaDelegate remove = dg.Target as LuaInterface.LuaDelegate;

        if (remove == null)
        {
            // On this path obj may be null, in which case Delegate.Remove returns null.
            obj = System.Delegate.Remove(obj, dg);
            return obj;
        }

        // The state comes from the wrapper's function, so remove.func must be set on any
        // LuaDelegate passed in here.
        LuaInterface.LuaState state = remove.func.GetLuaState();
        // Unlike the non-Lua path above, this path dereferences obj, so obj must not be null here.
        System.Delegate[] ds = obj.GetInvocationList();

        for (int i = 0; i < ds.Length; i++)
        {
            LuaInterface.LuaDelegate ld = ds[i].Target as LuaInterface.LuaDelegate;

            // The null check keeps non-Lua entries out of the wrapper comparison.
            if (ld != null && ld == remove)
            {
                obj = System.Delegate.Remove(obj, ds[i]);
                // Both references held by the matched wrapper are queued for disposal, unlike the
                // function-only overload above.
                state.DelayDispose(ld.func);
                state.DelayDispose(ld.self);
                // Stops at the first match, so a wrapper present twice in obj needs two calls to
                // remove both entries.
                break;
            }
        }

        return obj;
    }



    /// <summary>
    /// Factory for System.Action. A null func gives an action that does nothing. flag false binds
    /// Call on a wrapper holding only the function, and flag true binds CallWithSelf on a wrapper
    /// holding the function and self. Each bound branch records the chosen method in target.method
    /// before returning.
    /// </summary>
    public static System.Delegate System_Action(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        // The fallback lets callers invoke the result without a null check even when no Lua
        // function was supplied.
        if (func == null)
        {
            System.Action ptr = delegate()
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            System_Action_Event target = new System_Action_Event(func);
            System.Action d = target.Call;
            // target.method must name the method bound on the line above. CreateDelegate rebuilds
            // delegates from it, and a wrapper that recorded Call while holding self would lose
            // self whenever it is rebound.
            target.method = d.Method;
            return d;
        }
        else
        {
            // The two-argument constructor stores self in the wrapper's self field, which
            // CallWithSelf pushes on every call.
            System_Action_Event target = new System_Action_Event(func, self);
            System.Action d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper for a parameterless delegate with no result. Call goes through func.Call, while
    /// CallWithSelf uses the explicit BeginPCall, Push, PCall, EndPCall sequence because it has a
    /// value to push.
    /// </summary>
    class System_Action_Event : LuaInterface.LuaDelegate
    {
        public System_Action_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public System_Action_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call()
        {
            func.Call();
        }


        public void CallWithSelf()
        {
            // BeginPCall comes before any Push, and EndPCall comes after PCall. self is pushed
            // first, so the Lua function receives it as its first parameter, which is where a Lua
            // function defined with colon syntax expects self.
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// UnityAction factory with the same layout as System_Action. The two delegate types have
    /// identical signatures but are different Types, so each needs its own factory and wrapper to
    /// return exactly the type requested.
    /// </summary>
    public static System.Delegate UnityEngine_Events_UnityAction(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            // The fallback is typed as UnityAction so that the registry contract holds even
            // without a function.
            UnityEngine.Events.UnityAction ptr = delegate()
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            UnityEngine_Events_UnityAction_Event target = new UnityEngine_Events_UnityAction_Event(func);
            UnityEngine.Events.UnityAction d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            UnityEngine_Events_UnityAction_Event target = new UnityEngine_Events_UnityAction_Event(func, self);
            UnityEngine.Events.UnityAction d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Same bodies as the System.Action wrapper; only the delegate type that binds to Call or
    /// CallWithSelf differs.
    /// </summary>
    class UnityEngine_Events_UnityAction_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_Events_UnityAction_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public UnityEngine_Events_UnityAction_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call()
        {
            func.Call();
        }


        public void CallWithSelf()
        {
            // The self table is the only argument, so the function runs as a method of that table
            // and gets no other parameters.
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for DOTween's parameterless TweenCallback. The fallback returns immediately when
    /// invoked, and the bound branches mirror System_Action.
    /// </summary>
    public static System.Delegate DG_Tweening_TweenCallback(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.TweenCallback ptr = delegate()
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_TweenCallback_Event target = new DG_Tweening_TweenCallback_Event(func);
            DG.Tweening.TweenCallback d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_TweenCallback_Event target = new DG_Tweening_TweenCallback_Event(func, self);
            DG.Tweening.TweenCallback d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper whose methods take nothing and return nothing, so DOTween invokes it with no
    /// arguments and Lua gets none apart from self.
    /// </summary>
    class DG_Tweening_TweenCallback_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_TweenCallback_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_TweenCallback_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The plain form needs no explicit stack work, because there are no arguments to push and
        /// no result to read.
        /// </summary>
        public void Call()
        {
            func.Call();
        }


        public void CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for float. The fallback returns 0 without touching Lua, so any code reading
    /// through it sees 0f. The bound branches produce wrappers whose Call or CallWithSelf returns
    /// the Lua result.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_float(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<System.Single> ptr = delegate()
            {
                return 0;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_float_Event target = new DG_Tweening_Core_DOGetter_float_Event(func);
            DG.Tweening.Core.DOGetter<System.Single> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_float_Event target = new DG_Tweening_Core_DOGetter_float_Event(func, self);
            DG.Tweening.Core.DOGetter<System.Single> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper: each call runs the Lua function with no arguments other than an optional
    /// self and expects exactly one number result.
    /// </summary>
    class DG_Tweening_Core_DOGetter_float_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_float_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_float_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The result is read after PCall and before EndPCall, while the call's return values are
        /// still available on the stack. CheckNumber yields a double that is narrowed to float, so
        /// a Lua result of 0.1 becomes 0.1f and any precision beyond float is lost.
        /// </summary>
        public float Call()
        {
            func.BeginPCall();
            func.PCall();
            float ret = (float)func.CheckNumber();
            func.EndPCall();
            return ret;
        }


        /// <summary>
        /// Identical to Call apart from pushing self as the single argument before the call.
        /// </summary>
        public float CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            float ret = (float)func.CheckNumber();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for float. The fallback accepts the value and discards it.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_float(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<System.Single> ptr = delegate(System.Single param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_float_Event target = new DG_Tweening_Core_DOSetter_float_Event(func);
            DG.Tweening.Core.DOSetter<System.Single> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_float_Event target = new DG_Tweening_Core_DOSetter_float_Event(func, self);
            DG.Tweening.Core.DOSetter<System.Single> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper: each call passes the new value to the Lua function and ignores anything the
    /// function returns.
    /// </summary>
    class DG_Tweening_Core_DOSetter_float_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_float_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_float_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The float is widened to double before it is pushed. Widening is exact, so 0.1f arrives
        /// in Lua as 0.100000001490116…, not 0.1.
        /// </summary>
        public void Call(System.Single param0)
        {
            func.BeginPCall();
            func.Push((System.Double)param0);
            func.PCall();
            func.EndPCall();
        }


        /// <summary>
        /// self goes first and the value second, so a Lua method receives (self, value).
        /// </summary>
        public void CallWithSelf(System.Single param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push((System.Double)param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for int, with a fallback that returns 0.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_int(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<System.Int32> ptr = delegate()
            {
                return 0;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_int_Event target = new DG_Tweening_Core_DOGetter_int_Event(func);
            DG.Tweening.Core.DOGetter<System.Int32> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_int_Event target = new DG_Tweening_Core_DOGetter_int_Event(func, self);
            DG.Tweening.Core.DOGetter<System.Int32> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Same getter protocol as the float wrapper, ending with an integer conversion.
    /// </summary>
    class DG_Tweening_Core_DOGetter_int_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_int_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_int_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The double from CheckNumber is cast to int, which truncates toward zero: a Lua result of
        /// 2.9 gives 2 and -2.9 gives -2.
        /// </summary>
        public int Call()
        {
            func.BeginPCall();
            func.PCall();
            int ret = (int)func.CheckNumber();
            func.EndPCall();
            return ret;
        }


        public int CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            int ret = (int)func.CheckNumber();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for int; the fallback discards the value.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_int(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<System.Int32> ptr = delegate(System.Int32 param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_int_Event target = new DG_Tweening_Core_DOSetter_int_Event(func);
            DG.Tweening.Core.DOSetter<System.Int32> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_int_Event target = new DG_Tweening_Core_DOSetter_int_Event(func, self);
            DG.Tweening.Core.DOSetter<System.Int32> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper that hands the new int to Lua.
    /// </summary>
    class DG_Tweening_Core_DOSetter_int_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_int_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_int_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// Pushes through the Int32 overload of Push, with no explicit widening to double as in the
        /// float setter.
        /// </summary>
        public void Call(System.Int32 param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(System.Int32 param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for uint, with a fallback that returns 0u.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_uint(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<System.UInt32> ptr = delegate()
            {
                return 0;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_uint_Event target = new DG_Tweening_Core_DOGetter_uint_Event(func);
            DG.Tweening.Core.DOGetter<System.UInt32> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_uint_Event target = new DG_Tweening_Core_DOGetter_uint_Event(func, self);
            DG.Tweening.Core.DOGetter<System.UInt32> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper converting the single number result to uint.
    /// </summary>
    class DG_Tweening_Core_DOGetter_uint_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_uint_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_uint_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The cast from double to uint also truncates, so 7.8 gives 7. The Lua result is expected
        /// to lie within the uint range, 0 to 4294967295.
        /// </summary>
        public uint Call()
        {
            func.BeginPCall();
            func.PCall();
            uint ret = (uint)func.CheckNumber();
            func.EndPCall();
            return ret;
        }


        public uint CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            uint ret = (uint)func.CheckNumber();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for uint; the fallback discards the value.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_uint(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<System.UInt32> ptr = delegate(System.UInt32 param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_uint_Event target = new DG_Tweening_Core_DOSetter_uint_Event(func);
            DG.Tweening.Core.DOSetter<System.UInt32> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_uint_Event target = new DG_Tweening_Core_DOSetter_uint_Event(func, self);
            DG.Tweening.Core.DOSetter<System.UInt32> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper passing the uint unchanged to the UInt32 Push overload.
    /// </summary>
    class DG_Tweening_Core_DOSetter_uint_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_uint_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_uint_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The UInt32 overload of Push is chosen at compile time from the parameter type.
        /// </summary>
        public void Call(System.UInt32 param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(System.UInt32 param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for long, with a fallback that returns 0L.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_long(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<System.Int64> ptr = delegate()
            {
                return 0;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_long_Event target = new DG_Tweening_Core_DOGetter_long_Event(func);
            DG.Tweening.Core.DOGetter<System.Int64> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_long_Event target = new DG_Tweening_Core_DOGetter_long_Event(func, self);
            DG.Tweening.Core.DOGetter<System.Int64> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper for Int64 results.
    /// </summary>
    class DG_Tweening_Core_DOGetter_long_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_long_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_long_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// Reads the result with CheckLong instead of casting CheckNumber, so no double-to-integer
        /// cast appears between the Lua result and the Int64 returned.
        /// </summary>
        public System.Int64 Call()
        {
            func.BeginPCall();
            func.PCall();
            System.Int64 ret = func.CheckLong();
            func.EndPCall();
            return ret;
        }


        public System.Int64 CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            System.Int64 ret = func.CheckLong();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for long; the fallback discards the value.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_long(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<System.Int64> ptr = delegate(System.Int64 param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_long_Event target = new DG_Tweening_Core_DOSetter_long_Event(func);
            DG.Tweening.Core.DOSetter<System.Int64> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_long_Event target = new DG_Tweening_Core_DOSetter_long_Event(func, self);
            DG.Tweening.Core.DOSetter<System.Int64> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper pushing the Int64 through its own Push overload rather than as a double.
    /// </summary>
    class DG_Tweening_Core_DOSetter_long_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_long_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_long_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The Int64 overload of Push is selected by the parameter type.
        /// </summary>
        public void Call(System.Int64 param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(System.Int64 param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for ulong, with a fallback that returns 0UL.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_ulong(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<System.UInt64> ptr = delegate()
            {
                return 0;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_ulong_Event target = new DG_Tweening_Core_DOGetter_ulong_Event(func);
            DG.Tweening.Core.DOGetter<System.UInt64> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_ulong_Event target = new DG_Tweening_Core_DOGetter_ulong_Event(func, self);
            DG.Tweening.Core.DOGetter<System.UInt64> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper for UInt64 results.
    /// </summary>
    class DG_Tweening_Core_DOGetter_ulong_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_ulong_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_ulong_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// CheckULong reads the result directly as UInt64, again without a cast from a double.
        /// </summary>
        public System.UInt64 Call()
        {
            func.BeginPCall();
            func.PCall();
            System.UInt64 ret = func.CheckULong();
            func.EndPCall();
            return ret;
        }


        public System.UInt64 CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            System.UInt64 ret = func.CheckULong();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for ulong; the fallback discards the value.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_ulong(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<System.UInt64> ptr = delegate(System.UInt64 param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_ulong_Event target = new DG_Tweening_Core_DOSetter_ulong_Event(func);
            DG.Tweening.Core.DOSetter<System.UInt64> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_ulong_Event target = new DG_Tweening_Core_DOSetter_ulong_Event(func, self);
            DG.Tweening.Core.DOSetter<System.UInt64> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper pushing the UInt64 through its own Push overload.
    /// </summary>
    class DG_Tweening_Core_DOSetter_ulong_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_ulong_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_ulong_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(System.UInt64 param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(System.UInt64 param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for string. The fallback returns null, because default(string) is null, not
    /// an empty string.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_string(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<System.String> ptr = delegate()
            {
                return default(System.String);
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_string_Event target = new DG_Tweening_Core_DOGetter_string_Event(func);
            DG.Tweening.Core.DOGetter<System.String> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_string_Event target = new DG_Tweening_Core_DOGetter_string_Event(func, self);
            DG.Tweening.Core.DOGetter<System.String> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper returning the Lua result converted by CheckString.
    /// </summary>
    class DG_Tweening_Core_DOGetter_string_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_string_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_string_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// No further conversion happens after CheckString; the string is returned as is.
        /// </summary>
        public System.String Call()
        {
            func.BeginPCall();
            func.PCall();
            System.String ret = func.CheckString();
            func.EndPCall();
            return ret;
        }


        public System.String CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            System.String ret = func.CheckString();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for string; the fallback ignores the string it receives.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_string(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<System.String> ptr = delegate(System.String param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_string_Event target = new DG_Tweening_Core_DOSetter_string_Event(func);
            DG.Tweening.Core.DOSetter<System.String> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_string_Event target = new DG_Tweening_Core_DOSetter_string_Event(func, self);
            DG.Tweening.Core.DOSetter<System.String> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper pushing the string argument through the String overload of Push.
    /// </summary>
    class DG_Tweening_Core_DOSetter_string_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_string_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_string_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(System.String param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        /// <summary>
        /// self comes first, then the string.
        /// </summary>
        public void CallWithSelf(System.String param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for Vector2. The fallback returns default(Vector2), which is (0, 0).
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_UnityEngine_Vector2(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<UnityEngine.Vector2> ptr = delegate()
            {
                return default(UnityEngine.Vector2);
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Vector2_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Vector2_Event(func);
            DG.Tweening.Core.DOGetter<UnityEngine.Vector2> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Vector2_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Vector2_Event(func, self);
            DG.Tweening.Core.DOGetter<UnityEngine.Vector2> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper reading the single result as a Vector2.
    /// </summary>
    class DG_Tweening_Core_DOGetter_UnityEngine_Vector2_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_UnityEngine_Vector2_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_UnityEngine_Vector2_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// CheckVector2 converts the Lua result into the Unity struct, which is returned by value.
        /// </summary>
        public UnityEngine.Vector2 Call()
        {
            func.BeginPCall();
            func.PCall();
            UnityEngine.Vector2 ret = func.CheckVector2();
            func.EndPCall();
            return ret;
        }


        public UnityEngine.Vector2 CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            UnityEngine.Vector2 ret = func.CheckVector2();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for Vector2; the fallback ignores the vector.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_UnityEngine_Vector2(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<UnityEngine.Vector2> ptr = delegate(UnityEngine.Vector2 param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Vector2_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Vector2_Event(func);
            DG.Tweening.Core.DOSetter<UnityEngine.Vector2> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Vector2_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Vector2_Event(func, self);
            DG.Tweening.Core.DOSetter<UnityEngine.Vector2> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper pushing the Vector2 through its dedicated Push overload.
    /// </summary>
    class DG_Tweening_Core_DOSetter_UnityEngine_Vector2_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_UnityEngine_Vector2_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_UnityEngine_Vector2_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(UnityEngine.Vector2 param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.Vector2 param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for Vector3. The fallback returns default(Vector3), which is (0, 0, 0).
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_UnityEngine_Vector3(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<UnityEngine.Vector3> ptr = delegate()
            {
                return default(UnityEngine.Vector3);
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Vector3_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Vector3_Event(func);
            DG.Tweening.Core.DOGetter<UnityEngine.Vector3> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Vector3_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Vector3_Event(func, self);
            DG.Tweening.Core.DOGetter<UnityEngine.Vector3> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper reading the single result with CheckVector3.
    /// </summary>
    class DG_Tweening_Core_DOGetter_UnityEngine_Vector3_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_UnityEngine_Vector3_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_UnityEngine_Vector3_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public UnityEngine.Vector3 Call()
        {
            func.BeginPCall();
            func.PCall();
            UnityEngine.Vector3 ret = func.CheckVector3();
            func.EndPCall();
            return ret;
        }


        public UnityEngine.Vector3 CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            UnityEngine.Vector3 ret = func.CheckVector3();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for Vector3; the fallback ignores the vector.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_UnityEngine_Vector3(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<UnityEngine.Vector3> ptr = delegate(UnityEngine.Vector3 param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Vector3_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Vector3_Event(func);
            DG.Tweening.Core.DOSetter<UnityEngine.Vector3> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Vector3_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Vector3_Event(func, self);
            DG.Tweening.Core.DOSetter<UnityEngine.Vector3> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper pushing the Vector3 through its dedicated Push overload, after self when one
    /// is held.
    /// </summary>
    class DG_Tweening_Core_DOSetter_UnityEngine_Vector3_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_UnityEngine_Vector3_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_UnityEngine_Vector3_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(UnityEngine.Vector3 param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.Vector3 param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for Vector4. The fallback returns default(Vector4), with all four components
    /// 0.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_UnityEngine_Vector4(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<UnityEngine.Vector4> ptr = delegate()
            {
                return default(UnityEngine.Vector4);
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Vector4_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Vector4_Event(func);
            DG.Tweening.Core.DOGetter<UnityEngine.Vector4> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Vector4_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Vector4_Event(func, self);
            DG.Tweening.Core.DOGetter<UnityEngine.Vector4> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper reading the single result with CheckVector4.
    /// </summary>
    class DG_Tweening_Core_DOGetter_UnityEngine_Vector4_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_UnityEngine_Vector4_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_UnityEngine_Vector4_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public UnityEngine.Vector4 Call()
        {
            func.BeginPCall();
            func.PCall();
            UnityEngine.Vector4 ret = func.CheckVector4();
            func.EndPCall();
            return ret;
        }


        public UnityEngine.Vector4 CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            UnityEngine.Vector4 ret = func.CheckVector4();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for Vector4; the fallback ignores the vector.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_UnityEngine_Vector4(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<UnityEngine.Vector4> ptr = delegate(UnityEngine.Vector4 param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Vector4_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Vector4_Event(func);
            DG.Tweening.Core.DOSetter<UnityEngine.Vector4> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Vector4_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Vector4_Event(func, self);
            DG.Tweening.Core.DOSetter<UnityEngine.Vector4> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper pushing the Vector4 through its dedicated Push overload.
    /// </summary>
    class DG_Tweening_Core_DOSetter_UnityEngine_Vector4_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_UnityEngine_Vector4_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_UnityEngine_Vector4_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(UnityEngine.Vector4 param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.Vector4 param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for Quaternion. The fallback returns default(Quaternion), which is (0, 0, 0,
    /// 0). That is not the identity rotation (0, 0, 0, 1), so a rotation read through the fallback
    /// is degenerate.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_UnityEngine_Quaternion(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<UnityEngine.Quaternion> ptr = delegate()
            {
                return default(UnityEngine.Quaternion);
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Quaternion_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Quaternion_Event(func);
            DG.Tweening.Core.DOGetter<UnityEngine.Quaternion> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Quaternion_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Quaternion_Event(func, self);
            DG.Tweening.Core.DOGetter<UnityEngine.Quaternion> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper reading the single result with CheckQuaternion.
    /// </summary>
    class DG_Tweening_Core_DOGetter_UnityEngine_Quaternion_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_UnityEngine_Quaternion_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_UnityEngine_Quaternion_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public UnityEngine.Quaternion Call()
        {
            func.BeginPCall();
            func.PCall();
            UnityEngine.Quaternion ret = func.CheckQuaternion();
            func.EndPCall();
            return ret;
        }


        public UnityEngine.Quaternion CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            UnityEngine.Quaternion ret = func.CheckQuaternion();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for Quaternion; the fallback ignores the rotation.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_UnityEngine_Quaternion(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<UnityEngine.Quaternion> ptr = delegate(UnityEngine.Quaternion param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Quaternion_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Quaternion_Event(func);
            DG.Tweening.Core.DOSetter<UnityEngine.Quaternion> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Quaternion_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Quaternion_Event(func, self);
            DG.Tweening.Core.DOSetter<UnityEngine.Quaternion> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper pushing the Quaternion through its dedicated Push overload.
    /// </summary>
    class DG_Tweening_Core_DOSetter_UnityEngine_Quaternion_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_UnityEngine_Quaternion_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_UnityEngine_Quaternion_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(UnityEngine.Quaternion param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.Quaternion param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for Color. The fallback returns default(Color), whose r, g, b and a are all
    /// 0, which is fully transparent black.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_UnityEngine_Color(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<UnityEngine.Color> ptr = delegate()
            {
                return default(UnityEngine.Color);
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Color_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Color_Event(func);
            DG.Tweening.Core.DOGetter<UnityEngine.Color> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Color_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Color_Event(func, self);
            DG.Tweening.Core.DOGetter<UnityEngine.Color> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper reading the single result with CheckColor.
    /// </summary>
    class DG_Tweening_Core_DOGetter_UnityEngine_Color_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_UnityEngine_Color_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_UnityEngine_Color_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public UnityEngine.Color Call()
        {
            func.BeginPCall();
            func.PCall();
            UnityEngine.Color ret = func.CheckColor();
            func.EndPCall();
            return ret;
        }


        public UnityEngine.Color CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            UnityEngine.Color ret = func.CheckColor();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for Color; the fallback ignores the colour.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_UnityEngine_Color(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<UnityEngine.Color> ptr = delegate(UnityEngine.Color param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Color_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Color_Event(func);
            DG.Tweening.Core.DOSetter<UnityEngine.Color> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Color_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Color_Event(func, self);
            DG.Tweening.Core.DOSetter<UnityEngine.Color> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper pushing the Color through its dedicated Push overload.
    /// </summary>
    class DG_Tweening_Core_DOSetter_UnityEngine_Color_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_UnityEngine_Color_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_UnityEngine_Color_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(UnityEngine.Color param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.Color param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for Rect. The fallback returns default(Rect), a zero-sized rectangle at the
    /// origin.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_UnityEngine_Rect(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<UnityEngine.Rect> ptr = delegate()
            {
                return default(UnityEngine.Rect);
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Rect_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Rect_Event(func);
            DG.Tweening.Core.DOGetter<UnityEngine.Rect> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_UnityEngine_Rect_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_Rect_Event(func, self);
            DG.Tweening.Core.DOGetter<UnityEngine.Rect> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper for Rect. There is no dedicated Rect check here, so the value goes through
    /// the general object path.
    /// </summary>
    class DG_Tweening_Core_DOGetter_UnityEngine_Rect_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_UnityEngine_Rect_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_UnityEngine_Rect_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public UnityEngine.Rect Call()
        {
            func.BeginPCall();
            func.PCall();
            // CheckObject is asked for a Rect and returns it as object, and the cast unboxes it
            // into the Rect returned to the caller.
            UnityEngine.Rect ret = (UnityEngine.Rect)func.CheckObject(typeof(UnityEngine.Rect));
            func.EndPCall();
            return ret;
        }


        public UnityEngine.Rect CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            UnityEngine.Rect ret = (UnityEngine.Rect)func.CheckObject(typeof(UnityEngine.Rect));
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for Rect; the fallback ignores the rectangle.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_UnityEngine_Rect(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<UnityEngine.Rect> ptr = delegate(UnityEngine.Rect param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Rect_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Rect_Event(func);
            DG.Tweening.Core.DOSetter<UnityEngine.Rect> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_UnityEngine_Rect_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_Rect_Event(func, self);
            DG.Tweening.Core.DOSetter<UnityEngine.Rect> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper pushing the Rect with PushValue instead of a typed Push overload.
    /// </summary>
    class DG_Tweening_Core_DOSetter_UnityEngine_Rect_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_UnityEngine_Rect_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_UnityEngine_Rect_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// PushValue takes the struct as the single argument; with self held, it follows self.
        /// </summary>
        public void Call(UnityEngine.Rect param0)
        {
            func.BeginPCall();
            func.PushValue(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.Rect param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.PushValue(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Getter factory for RectOffset. RectOffset is a class, so the fallback returns null rather
    /// than an empty instance.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOGetter_UnityEngine_RectOffset(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOGetter<UnityEngine.RectOffset> ptr = delegate()
            {
                return null;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOGetter_UnityEngine_RectOffset_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_RectOffset_Event(func);
            DG.Tweening.Core.DOGetter<UnityEngine.RectOffset> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOGetter_UnityEngine_RectOffset_Event target = new DG_Tweening_Core_DOGetter_UnityEngine_RectOffset_Event(func, self);
            DG.Tweening.Core.DOGetter<UnityEngine.RectOffset> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Getter wrapper that asks CheckObject for a RectOffset and casts the object it returns.
    /// </summary>
    class DG_Tweening_Core_DOGetter_UnityEngine_RectOffset_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOGetter_UnityEngine_RectOffset_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOGetter_UnityEngine_RectOffset_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public UnityEngine.RectOffset Call()
        {
            func.BeginPCall();
            func.PCall();
            // This is a reference cast, not an unboxing, so the wrapper returns the same
            // RectOffset object that CheckObject produced.
            UnityEngine.RectOffset ret = (UnityEngine.RectOffset)func.CheckObject(typeof(UnityEngine.RectOffset));
            func.EndPCall();
            return ret;
        }


        public UnityEngine.RectOffset CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            UnityEngine.RectOffset ret = (UnityEngine.RectOffset)func.CheckObject(typeof(UnityEngine.RectOffset));
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Setter factory for RectOffset; the fallback ignores the object.
    /// </summary>
    public static System.Delegate DG_Tweening_Core_DOSetter_UnityEngine_RectOffset(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            DG.Tweening.Core.DOSetter<UnityEngine.RectOffset> ptr = delegate(UnityEngine.RectOffset param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            DG_Tweening_Core_DOSetter_UnityEngine_RectOffset_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_RectOffset_Event(func);
            DG.Tweening.Core.DOSetter<UnityEngine.RectOffset> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            DG_Tweening_Core_DOSetter_UnityEngine_RectOffset_Event target = new DG_Tweening_Core_DOSetter_UnityEngine_RectOffset_Event(func, self);
            DG.Tweening.Core.DOSetter<UnityEngine.RectOffset> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Setter wrapper passing the RectOffset with PushObject.
    /// </summary>
    class DG_Tweening_Core_DOSetter_UnityEngine_RectOffset_Event : LuaInterface.LuaDelegate
    {
        public DG_Tweening_Core_DOSetter_UnityEngine_RectOffset_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public DG_Tweening_Core_DOSetter_UnityEngine_RectOffset_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(UnityEngine.RectOffset param0)
        {
            func.BeginPCall();
            func.PushObject(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.RectOffset param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.PushObject(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for Camera.CameraCallback, whose single parameter is the Camera involved. The
    /// fallback ignores the camera.
    /// </summary>
    public static System.Delegate UnityEngine_Camera_CameraCallback(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            UnityEngine.Camera.CameraCallback ptr = delegate(UnityEngine.Camera param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            UnityEngine_Camera_CameraCallback_Event target = new UnityEngine_Camera_CameraCallback_Event(func);
            UnityEngine.Camera.CameraCallback d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            UnityEngine_Camera_CameraCallback_Event target = new UnityEngine_Camera_CameraCallback_Event(func, self);
            UnityEngine.Camera.CameraCallback d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the Camera argument to Lua, after self when one is held.
    /// </summary>
    class UnityEngine_Camera_CameraCallback_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_Camera_CameraCallback_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public UnityEngine_Camera_CameraCallback_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(UnityEngine.Camera param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.Camera param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for Application.LogCallback, which has two strings and a LogType. The fallback
    /// discards all three arguments.
    /// </summary>
    public static System.Delegate UnityEngine_Application_LogCallback(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            UnityEngine.Application.LogCallback ptr = delegate(System.String param0, System.String param1, UnityEngine.LogType param2)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            UnityEngine_Application_LogCallback_Event target = new UnityEngine_Application_LogCallback_Event(func);
            UnityEngine.Application.LogCallback d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            UnityEngine_Application_LogCallback_Event target = new UnityEngine_Application_LogCallback_Event(func, self);
            UnityEngine.Application.LogCallback d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the log arguments in declaration order.
    /// </summary>
    class UnityEngine_Application_LogCallback_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_Application_LogCallback_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public UnityEngine_Application_LogCallback_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// Arguments are pushed in parameter order, two strings then the LogType through the enum's
        /// Push overload. The Lua function receives them as its first three parameters, or as the
        /// second to fourth when self is pushed first.
        /// </summary>
        public void Call(System.String param0, System.String param1, UnityEngine.LogType param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(System.String param0, System.String param1, UnityEngine.LogType param2)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for AudioClip.PCMReaderCallback, whose parameter is a float array. The fallback
    /// leaves the array untouched.
    /// </summary>
    public static System.Delegate UnityEngine_AudioClip_PCMReaderCallback(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            UnityEngine.AudioClip.PCMReaderCallback ptr = delegate(System.Single[] param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            UnityEngine_AudioClip_PCMReaderCallback_Event target = new UnityEngine_AudioClip_PCMReaderCallback_Event(func);
            UnityEngine.AudioClip.PCMReaderCallback d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            UnityEngine_AudioClip_PCMReaderCallback_Event target = new UnityEngine_AudioClip_PCMReaderCallback_Event(func, self);
            UnityEngine.AudioClip.PCMReaderCallback d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that passes the float array to Lua through Push.
    /// </summary>
    class UnityEngine_AudioClip_PCMReaderCallback_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_AudioClip_PCMReaderCallback_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public UnityEngine_AudioClip_PCMReaderCallback_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The array is the only argument, and nothing is read back from the call.
        /// </summary>
        public void Call(System.Single[] param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(System.Single[] param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for AudioClip.PCMSetPositionCallback, which receives one int. The fallback discards
    /// it.
    /// </summary>
    public static System.Delegate UnityEngine_AudioClip_PCMSetPositionCallback(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            UnityEngine.AudioClip.PCMSetPositionCallback ptr = delegate(System.Int32 param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            UnityEngine_AudioClip_PCMSetPositionCallback_Event target = new UnityEngine_AudioClip_PCMSetPositionCallback_Event(func);
            UnityEngine.AudioClip.PCMSetPositionCallback d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            UnityEngine_AudioClip_PCMSetPositionCallback_Event target = new UnityEngine_AudioClip_PCMSetPositionCallback_Event(func, self);
            UnityEngine.AudioClip.PCMSetPositionCallback d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the int position to Lua.
    /// </summary>
    class UnityEngine_AudioClip_PCMSetPositionCallback_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_AudioClip_PCMSetPositionCallback_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public UnityEngine_AudioClip_PCMSetPositionCallback_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(System.Int32 param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(System.Int32 param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for RectTransform.ReapplyDrivenProperties, which receives the RectTransform
    /// involved. The fallback ignores it.
    /// </summary>
    public static System.Delegate UnityEngine_RectTransform_ReapplyDrivenProperties(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            UnityEngine.RectTransform.ReapplyDrivenProperties ptr = delegate(UnityEngine.RectTransform param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            UnityEngine_RectTransform_ReapplyDrivenProperties_Event target = new UnityEngine_RectTransform_ReapplyDrivenProperties_Event(func);
            UnityEngine.RectTransform.ReapplyDrivenProperties d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            UnityEngine_RectTransform_ReapplyDrivenProperties_Event target = new UnityEngine_RectTransform_ReapplyDrivenProperties_Event(func, self);
            UnityEngine.RectTransform.ReapplyDrivenProperties d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the RectTransform argument to Lua through Push.
    /// </summary>
    class UnityEngine_RectTransform_ReapplyDrivenProperties_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_RectTransform_ReapplyDrivenProperties_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public UnityEngine_RectTransform_ReapplyDrivenProperties_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(UnityEngine.RectTransform param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.RectTransform param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for InputField.OnValidateInput, which takes the text, an int and a char and returns
    /// a char. The fallback returns default(char), the character with code 0, whatever input it
    /// gets.
    /// </summary>
    public static System.Delegate UnityEngine_UI_InputField_OnValidateInput(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            UnityEngine.UI.InputField.OnValidateInput ptr = delegate(System.String param0, System.Int32 param1, System.Char param2)
            {
                return default(System.Char);
            };
            return ptr;
        }
        else if (!flag)
        {
            UnityEngine_UI_InputField_OnValidateInput_Event target = new UnityEngine_UI_InputField_OnValidateInput_Event(func);
            UnityEngine.UI.InputField.OnValidateInput d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            UnityEngine_UI_InputField_OnValidateInput_Event target = new UnityEngine_UI_InputField_OnValidateInput_Event(func, self);
            UnityEngine.UI.InputField.OnValidateInput d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that sends the character to Lua as its numeric code and turns the numeric result
    /// back into a char.
    /// </summary>
    class UnityEngine_UI_InputField_OnValidateInput_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_UI_InputField_OnValidateInput_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public UnityEngine_UI_InputField_OnValidateInput_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The char is pushed as its Int32 code, so typing 'A' passes 65. The result is a double
        /// narrowed to ushort and then to char: 66 gives 'B', and 66.7 truncates to 66, which is
        /// also 'B'.
        /// </summary>
        public System.Char Call(System.String param0, System.Int32 param1, System.Char param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push((System.Int32)param2);
            func.PCall();
            System.Char ret = (char)(ushort)func.CheckNumber();
            func.EndPCall();
            return ret;
        }


        /// <summary>
        /// Same conversions as Call, with self pushed ahead of the text, the int and the character
        /// code.
        /// </summary>
        public System.Char CallWithSelf(System.String param0, System.Int32 param1, System.Char param2)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.Push(param1);
            func.Push((System.Int32)param2);
            func.PCall();
            System.Char ret = (char)(ushort)func.CheckNumber();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Factory for CheckBotton.CheckBottonDelegate, whose parameters are a CheckBotton and a bool.
    /// The fallback ignores both.
    /// </summary>
    public static System.Delegate com_norvevik_ui_entity_CheckBotton_CheckBottonDelegate(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            com.norvevik.ui.entity.CheckBotton.CheckBottonDelegate ptr = delegate(com.norvevik.ui.entity.CheckBotton param0, System.Boolean param1)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            com_norvevik_ui_entity_CheckBotton_CheckBottonDelegate_Event target = new com_norvevik_ui_entity_CheckBotton_CheckBottonDelegate_Event(func);
            com.norvevik.ui.entity.CheckBotton.CheckBottonDelegate d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            com_norvevik_ui_entity_CheckBotton_CheckBottonDelegate_Event target = new com_norvevik_ui_entity_CheckBotton_CheckBottonDelegate_Event(func, self);
            com.norvevik.ui.entity.CheckBotton.CheckBottonDelegate d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the CheckBotton and bool arguments in that order.
    /// </summary>
    class com_norvevik_ui_entity_CheckBotton_CheckBottonDelegate_Event : LuaInterface.LuaDelegate
    {
        public com_norvevik_ui_entity_CheckBotton_CheckBottonDelegate_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public com_norvevik_ui_entity_CheckBotton_CheckBottonDelegate_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The object is pushed first and the bool second, matching the delegate's parameter order.
        /// </summary>
        public void Call(com.norvevik.ui.entity.CheckBotton param0, System.Boolean param1)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(com.norvevik.ui.entity.CheckBotton param0, System.Boolean param1)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.Push(param1);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for CheckBottonGroup.CheckBottonGroupDelegate, whose parameters are a
    /// CheckBottonGroup and an int. The fallback ignores both.
    /// </summary>
    public static System.Delegate com_norvevik_ui_entity_CheckBottonGroup_CheckBottonGroupDelegate(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            com.norvevik.ui.entity.CheckBottonGroup.CheckBottonGroupDelegate ptr = delegate(com.norvevik.ui.entity.CheckBottonGroup param0, System.Int32 param1)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            com_norvevik_ui_entity_CheckBottonGroup_CheckBottonGroupDelegate_Event target = new com_norvevik_ui_entity_CheckBottonGroup_CheckBottonGroupDelegate_Event(func);
            com.norvevik.ui.entity.CheckBottonGroup.CheckBottonGroupDelegate d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            com_norvevik_ui_entity_CheckBottonGroup_CheckBottonGroupDelegate_Event target = new com_norvevik_ui_entity_CheckBottonGroup_CheckBottonGroupDelegate_Event(func, self);
            com.norvevik.ui.entity.CheckBottonGroup.CheckBottonGroupDelegate d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the group object and the int to Lua.
    /// </summary>
    class com_norvevik_ui_entity_CheckBottonGroup_CheckBottonGroupDelegate_Event : LuaInterface.LuaDelegate
    {
        public com_norvevik_ui_entity_CheckBottonGroup_CheckBottonGroupDelegate_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public com_norvevik_ui_entity_CheckBottonGroup_CheckBottonGroupDelegate_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(com.norvevik.ui.entity.CheckBottonGroup param0, System.Int32 param1)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.PCall();
            func.EndPCall();
        }


        /// <summary>
        /// With self, the Lua function receives (self, group, number).
        /// </summary>
        public void CallWithSelf(com.norvevik.ui.entity.CheckBottonGroup param0, System.Int32 param1)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.Push(param1);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for TouchEventEntity.OnTouchEventEntityDelegate, whose parameters are a
    /// TouchEventEntity and an int. The fallback ignores both.
    /// </summary>
    public static System.Delegate com_norvevik_ui_entity_TouchEventEntity_OnTouchEventEntityDelegate(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            com.norvevik.ui.entity.TouchEventEntity.OnTouchEventEntityDelegate ptr = delegate(com.norvevik.ui.entity.TouchEventEntity param0, System.Int32 param1)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            com_norvevik_ui_entity_TouchEventEntity_OnTouchEventEntityDelegate_Event target = new com_norvevik_ui_entity_TouchEventEntity_OnTouchEventEntityDelegate_Event(func);
            com.norvevik.ui.entity.TouchEventEntity.OnTouchEventEntityDelegate d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            com_norvevik_ui_entity_TouchEventEntity_OnTouchEventEntityDelegate_Event target = new com_norvevik_ui_entity_TouchEventEntity_OnTouchEventEntityDelegate_Event(func, self);
            com.norvevik.ui.entity.TouchEventEntity.OnTouchEventEntityDelegate d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the TouchEventEntity and the int in declaration order.
    /// </summary>
    class com_norvevik_ui_entity_TouchEventEntity_OnTouchEventEntityDelegate_Event : LuaInterface.LuaDelegate
    {
        public com_norvevik_ui_entity_TouchEventEntity_OnTouchEventEntityDelegate_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public com_norvevik_ui_entity_TouchEventEntity_OnTouchEventEntityDelegate_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(com.norvevik.ui.entity.TouchEventEntity param0, System.Int32 param1)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(com.norvevik.ui.entity.TouchEventEntity param0, System.Int32 param1)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.Push(param1);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for HttpUtil.HttpDelegateBoolString, whose parameters are a bool and a string. The
    /// fallback ignores both.
    /// </summary>
    public static System.Delegate com_norvevik_util_HttpUtil_HttpDelegateBoolString(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            com.norvevik.util.HttpUtil.HttpDelegateBoolString ptr = delegate(System.Boolean param0, System.String param1)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            com_norvevik_util_HttpUtil_HttpDelegateBoolString_Event target = new com_norvevik_util_HttpUtil_HttpDelegateBoolString_Event(func);
            com.norvevik.util.HttpUtil.HttpDelegateBoolString d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            com_norvevik_util_HttpUtil_HttpDelegateBoolString_Event target = new com_norvevik_util_HttpUtil_HttpDelegateBoolString_Event(func, self);
            com.norvevik.util.HttpUtil.HttpDelegateBoolString d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the bool and then the string.
    /// </summary>
    class com_norvevik_util_HttpUtil_HttpDelegateBoolString_Event : LuaInterface.LuaDelegate
    {
        public com_norvevik_util_HttpUtil_HttpDelegateBoolString_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public com_norvevik_util_HttpUtil_HttpDelegateBoolString_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(System.Boolean param0, System.String param1)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(System.Boolean param0, System.String param1)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.Push(param1);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for HttpUtil.HttpDelegateBoolBytesInt, whose parameters are a bool, a byte array and
    /// an int. The fallback ignores all three.
    /// </summary>
    public static System.Delegate com_norvevik_util_HttpUtil_HttpDelegateBoolBytesInt(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            com.norvevik.util.HttpUtil.HttpDelegateBoolBytesInt ptr = delegate(System.Boolean param0, System.Byte[] param1, System.Int32 param2)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            com_norvevik_util_HttpUtil_HttpDelegateBoolBytesInt_Event target = new com_norvevik_util_HttpUtil_HttpDelegateBoolBytesInt_Event(func);
            com.norvevik.util.HttpUtil.HttpDelegateBoolBytesInt d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            com_norvevik_util_HttpUtil_HttpDelegateBoolBytesInt_Event target = new com_norvevik_util_HttpUtil_HttpDelegateBoolBytesInt_Event(func, self);
            com.norvevik.util.HttpUtil.HttpDelegateBoolBytesInt d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards three arguments, sending the byte array through PushByteBuffer rather
    /// than Push.
    /// </summary>
    class com_norvevik_util_HttpUtil_HttpDelegateBoolBytesInt_Event : LuaInterface.LuaDelegate
    {
        public com_norvevik_util_HttpUtil_HttpDelegateBoolBytesInt_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public com_norvevik_util_HttpUtil_HttpDelegateBoolBytesInt_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// PushByteBuffer is chosen for the byte array rather than the generic Push used for other
        /// arrays in this class, such as the float array in the PCM reader wrapper.
        /// </summary>
        public void Call(System.Boolean param0, System.Byte[] param1, System.Int32 param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PushByteBuffer(param1);
            func.Push(param2);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(System.Boolean param0, System.Byte[] param1, System.Int32 param2)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PushByteBuffer(param1);
            func.Push(param2);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for System.Action&lt;WWW&gt;. The fallback ignores the WWW object.
    /// </summary>
    public static System.Delegate System_Action_UnityEngine_WWW(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            System.Action<UnityEngine.WWW> ptr = delegate(UnityEngine.WWW param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            System_Action_UnityEngine_WWW_Event target = new System_Action_UnityEngine_WWW_Event(func);
            System.Action<UnityEngine.WWW> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            System_Action_UnityEngine_WWW_Event target = new System_Action_UnityEngine_WWW_Event(func, self);
            System.Action<UnityEngine.WWW> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that passes the WWW object to Lua with PushObject.
    /// </summary>
    class System_Action_UnityEngine_WWW_Event : LuaInterface.LuaDelegate
    {
        public System_Action_UnityEngine_WWW_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public System_Action_UnityEngine_WWW_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// PushObject is used here, as for RectOffset, instead of a typed Push overload.
        /// </summary>
        public void Call(UnityEngine.WWW param0)
        {
            func.BeginPCall();
            func.PushObject(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.WWW param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.PushObject(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for Utils.AsyncEventCondition, a parameterless delegate returning bool. The fallback
    /// returns false, so any caller testing the condition through it gets false.
    /// </summary>
    public static System.Delegate com_norvevik_util_Utils_AsyncEventCondition(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            com.norvevik.util.Utils.AsyncEventCondition ptr = delegate()
            {
                return false;
            };
            return ptr;
        }
        else if (!flag)
        {
            com_norvevik_util_Utils_AsyncEventCondition_Event target = new com_norvevik_util_Utils_AsyncEventCondition_Event(func);
            com.norvevik.util.Utils.AsyncEventCondition d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            com_norvevik_util_Utils_AsyncEventCondition_Event target = new com_norvevik_util_Utils_AsyncEventCondition_Event(func, self);
            com.norvevik.util.Utils.AsyncEventCondition d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that runs the Lua function and returns its single result as a bool.
    /// </summary>
    class com_norvevik_util_Utils_AsyncEventCondition_Event : LuaInterface.LuaDelegate
    {
        public com_norvevik_util_Utils_AsyncEventCondition_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public com_norvevik_util_Utils_AsyncEventCondition_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// CheckBoolean reads the result after PCall and before EndPCall, as the numeric getters
        /// do.
        /// </summary>
        public System.Boolean Call()
        {
            func.BeginPCall();
            func.PCall();
            System.Boolean ret = func.CheckBoolean();
            func.EndPCall();
            return ret;
        }


        public System.Boolean CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            System.Boolean ret = func.CheckBoolean();
            func.EndPCall();
            return ret;
        }
    }


    /// <summary>
    /// Factory for Utils.AsyncEventComplete, a parameterless void delegate with the same layout as
    /// System_Action.
    /// </summary>
    public static System.Delegate com_norvevik_util_Utils_AsyncEventComplete(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            com.norvevik.util.Utils.AsyncEventComplete ptr = delegate()
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            com_norvevik_util_Utils_AsyncEventComplete_Event target = new com_norvevik_util_Utils_AsyncEventComplete_Event(func);
            com.norvevik.util.Utils.AsyncEventComplete d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            com_norvevik_util_Utils_AsyncEventComplete_Event target = new com_norvevik_util_Utils_AsyncEventComplete_Event(func, self);
            com.norvevik.util.Utils.AsyncEventComplete d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper whose Call uses func.Call directly, because there is nothing to push or read.
    /// </summary>
    class com_norvevik_util_Utils_AsyncEventComplete_Event : LuaInterface.LuaDelegate
    {
        public com_norvevik_util_Utils_AsyncEventComplete_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public com_norvevik_util_Utils_AsyncEventComplete_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call()
        {
            func.Call();
        }


        /// <summary>
        /// The self form needs the explicit call sequence, because self has to be pushed.
        /// </summary>
        public void CallWithSelf()
        {
            func.BeginPCall();
            func.Push(self);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for UnityAction&lt;AudioClip&gt;. It is registered separately from plain
    /// UnityAction, because the generic instantiation is its own Type.
    /// </summary>
    public static System.Delegate UnityEngine_Events_UnityAction_UnityEngine_AudioClip(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            UnityEngine.Events.UnityAction<UnityEngine.AudioClip> ptr = delegate(UnityEngine.AudioClip param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            UnityEngine_Events_UnityAction_UnityEngine_AudioClip_Event target = new UnityEngine_Events_UnityAction_UnityEngine_AudioClip_Event(func);
            UnityEngine.Events.UnityAction<UnityEngine.AudioClip> d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            UnityEngine_Events_UnityAction_UnityEngine_AudioClip_Event target = new UnityEngine_Events_UnityAction_UnityEngine_AudioClip_Event(func, self);
            UnityEngine.Events.UnityAction<UnityEngine.AudioClip> d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the AudioClip argument to Lua through Push.
    /// </summary>
    class UnityEngine_Events_UnityAction_UnityEngine_AudioClip_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_Events_UnityAction_UnityEngine_AudioClip_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public UnityEngine_Events_UnityAction_UnityEngine_AudioClip_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(UnityEngine.AudioClip param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.AudioClip param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for AssertUtil.LoadAvatarDelegate, whose single parameter is a Sprite. The fallback
    /// ignores it.
    /// </summary>
    public static System.Delegate com_norvevik_util_AssertUtil_LoadAvatarDelegate(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            com.norvevik.util.AssertUtil.LoadAvatarDelegate ptr = delegate(UnityEngine.Sprite param0)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            com_norvevik_util_AssertUtil_LoadAvatarDelegate_Event target = new com_norvevik_util_AssertUtil_LoadAvatarDelegate_Event(func);
            com.norvevik.util.AssertUtil.LoadAvatarDelegate d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            com_norvevik_util_AssertUtil_LoadAvatarDelegate_Event target = new com_norvevik_util_AssertUtil_LoadAvatarDelegate_Event(func, self);
            com.norvevik.util.AssertUtil.LoadAvatarDelegate d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the Sprite to Lua, after self when one is held.
    /// </summary>
    class com_norvevik_util_AssertUtil_LoadAvatarDelegate_Event : LuaInterface.LuaDelegate
    {
        public com_norvevik_util_AssertUtil_LoadAvatarDelegate_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public com_norvevik_util_AssertUtil_LoadAvatarDelegate_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(UnityEngine.Sprite param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(UnityEngine.Sprite param0)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for AssertUtil.LoadSpriteDelegate, whose parameters are a string and a Sprite. The
    /// fallback ignores both.
    /// </summary>
    public static System.Delegate com_norvevik_util_AssertUtil_LoadSpriteDelegate(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            com.norvevik.util.AssertUtil.LoadSpriteDelegate ptr = delegate(System.String param0, UnityEngine.Sprite param1)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            com_norvevik_util_AssertUtil_LoadSpriteDelegate_Event target = new com_norvevik_util_AssertUtil_LoadSpriteDelegate_Event(func);
            com.norvevik.util.AssertUtil.LoadSpriteDelegate d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            com_norvevik_util_AssertUtil_LoadSpriteDelegate_Event target = new com_norvevik_util_AssertUtil_LoadSpriteDelegate_Event(func, self);
            com.norvevik.util.AssertUtil.LoadSpriteDelegate d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the string and then the Sprite.
    /// </summary>
    class com_norvevik_util_AssertUtil_LoadSpriteDelegate_Event : LuaInterface.LuaDelegate
    {
        public com_norvevik_util_AssertUtil_LoadSpriteDelegate_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public com_norvevik_util_AssertUtil_LoadSpriteDelegate_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        public void Call(System.String param0, UnityEngine.Sprite param1)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.PCall();
            func.EndPCall();
        }


        public void CallWithSelf(System.String param0, UnityEngine.Sprite param1)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.Push(param1);
            func.PCall();
            func.EndPCall();
        }
    }


    /// <summary>
    /// Factory for AssertUtil.OnLoadSceneAsyncDelegate, whose parameters are a string, an int and a
    /// float. The fallback ignores all three.
    /// </summary>
    public static System.Delegate com_norvevik_util_AssertUtil_OnLoadSceneAsyncDelegate(LuaInterface.LuaFunction func, LuaInterface.LuaTable self, bool flag)
    {
        if (func == null)
        {
            com.norvevik.util.AssertUtil.OnLoadSceneAsyncDelegate ptr = delegate(System.String param0, System.Int32 param1, System.Single param2)
            {
                return;
            };
            return ptr;
        }
        else if (!flag)
        {
            com_norvevik_util_AssertUtil_OnLoadSceneAsyncDelegate_Event target = new com_norvevik_util_AssertUtil_OnLoadSceneAsyncDelegate_Event(func);
            com.norvevik.util.AssertUtil.OnLoadSceneAsyncDelegate d = target.Call;
            target.method = d.Method;
            return d;
        }
        else
        {
            com_norvevik_util_AssertUtil_OnLoadSceneAsyncDelegate_Event target = new com_norvevik_util_AssertUtil_OnLoadSceneAsyncDelegate_Event(func, self);
            com.norvevik.util.AssertUtil.OnLoadSceneAsyncDelegate d = target.CallWithSelf;
            target.method = d.Method;
            return d;
        }
    }


    /// <summary>
    /// Wrapper that forwards the string and the int unchanged and widens the float to double.
    /// </summary>
    class com_norvevik_util_AssertUtil_OnLoadSceneAsyncDelegate_Event : LuaInterface.LuaDelegate
    {
        public com_norvevik_util_AssertUtil_OnLoadSceneAsyncDelegate_Event(LuaInterface.LuaFunction func)
            : base(func)
        {
        }

        public com_norvevik_util_AssertUtil_OnLoadSceneAsyncDelegate_Event(LuaInterface.LuaFunction func, LuaInterface.LuaTable self)
            : base(func, self)
        {
        }

        /// <summary>
        /// The float is widened exactly to double, as in the float setter: 0.5f arrives as 0.5, and
        /// 0.3f as 0.300000011920929….
        /// </summary>
        public void Call(System.String param0, System.Int32 param1, System.Single param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push((System.Double)param2);
            func.PCall();
            func.EndPCall();
        }


        /// <summary>
        /// self, then the string, the int and the widened float, so a Lua method receives four
        /// parameters.
        /// </summary>
        public void CallWithSelf(System.String param0, System.Int32 param1, System.Single param2)
        {
            func.BeginPCall();
            func.Push(self);
            func.Push(param0);
            func.Push(param1);
            func.Push((System.Double)param2);
            func.PCall();
            func.EndPCall();
        }
    }
}
