// Part of the Visual Studio stand-in: an object of Visual Studio's automation model (EnvDTE) that
// answers only the members given to it; any other member fails as not implemented.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace DevEnv {
    class ComObject : RealProxy, IRemotingTypeInfo, IEnumerable {
        readonly Type[] interfaces;
        readonly Dictionary<string, Func<object[], object>> members = new Dictionary<string, Func<object[], object>>();
        public ComObject(params Type[] interfaces) : base(interfaces[0]) {
            this.interfaces = interfaces;
        }
        public static ComObject Collection(Type collectionInterface, Func<IEnumerable<object>> items) {
            return new ComObject(collectionInterface) {
                { "GetEnumerator", args => items().ToArray().GetEnumerator() }
            };
        }
        public void Add(string member, Func<object[], object> answer) {
            members[member] = answer;
        }
        public override IMessage Invoke(IMessage message) {
            IMethodCallMessage call = (IMethodCallMessage)message;
            Func<object[], object> answer;
            if(!members.TryGetValue(call.MethodName, out answer))
                return new ReturnMessage(new NotImplementedException(call.MethodName), call);
            try {
                return new ReturnMessage(answer(call.Args), null, 0, call.LogicalCallContext, call);
            } catch(Exception e) {
                return new ReturnMessage(e, call);
            }
        }
        public string TypeName {
            get { return interfaces[0].FullName; }
            set { }
        }
        public bool CanCastTo(Type fromType, object o) {
            return interfaces.Any(fromType.IsAssignableFrom);
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return members.Keys.GetEnumerator();
        }
    }
}
