/*
 * Turns one request or response message into a series of events. Each non-null property of the
 * message raises an event on the MessageDistributer singleton for the same sender type, named
 * after that property's type. The non-generic classes fix the sender type to object.
 */
using HotFix_Project;
using SkillBridge.Message;

namespace Network
{
    /// <summary>
    /// 消息派发器
    /// 用户处理网络消息
    /// 
    /// 所有收到的消息都需要传入到这个类型来进行分发
    /// </summary>
    public class MessageDispatch<T> : Singleton<MessageDispatch<T>>
    {
        /// <summary>
        /// Every event raised for one message shares the same wrapper, which has its Response set.
        /// A message with several filled properties raises one event per property, in the order
        /// GetProperties returns them.
        /// </summary>
        public void Dispatch(T sender, NetMessageResponse message)
        {
            NetMessage package = new NetMessage();
            package.Response = message;
            //遍历所有报文当做string来触发事件
            foreach (var property in message.GetType().GetProperties())
            {
                var value = property.GetValue(message, null);
                if (value != null)
                {
                    //触发事件                                                                                                                                 
                    Singleton<MessageDistributer<T>>.Instance.RaiseEvent(sender, package, property.PropertyType.Name);
                }
            }
        }

        /// <summary>
        /// Works like the response overload, except that the wrapper carries the message as its
        /// Request.
        /// </summary>
        public void Dispatch(T sender, NetMessageRequest message)
        {
            NetMessage package = new NetMessage();
            package.Request = message;
            //遍历所有报文当做string来触发事件
            foreach (var property in message.GetType().GetProperties())
            {
                var value = property.GetValue(message, null);
                if(value != null)
                {
                    //触发事件                                                                                                                                 
                    Singleton<MessageDistributer<T>>.Instance.RaiseEvent(sender, package, property.PropertyType.Name);
                }
            }
        }
    }

    /// <summary>
    /// 消息事件处理器
    /// 适用于网络消息的事件
    /// </summary>
    public class MessageDistributer : MessageDistributer<object> { }
    public class PackageHandler : PackageHandler<object>   { public PackageHandler(object sender) : base(sender) { } }
}
