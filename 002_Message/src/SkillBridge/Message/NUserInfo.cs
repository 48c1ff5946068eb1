/*
 * Protobuf-net message carrying a user's account profile and a list of their characters. Each
 * property is bound to a fixed field number, and the wire format is keyed by those numbers rather
 * than by property names. The numbers must therefore stay the same on both sides of the
 * connection.
 */
using System;
using System.ComponentModel;
using ProtoBuf;
using System.Collections.Generic;
namespace SkillBridge.Message
{
    [ProtoContract]
    public class NUserInfo : IExtensible
    {
        /// <summary>
        /// Holds unknown fields read from the wire so they are written back out on
        /// re-serialization.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            
        /// <summary>
        /// DefaultValue matches the "" initializer, so an empty string is treated as default and
        /// not written.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string userId { get; set; } = "";
        
        [ProtoMember(2, Name = @"account", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Account { get; set; } = "";

        /// <summary>
        /// WellKnown writes the value as a google.protobuf.Timestamp; a null date leaves the field
        /// out.
        /// </summary>
        [ProtoMember(3, DataFormat = DataFormat.WellKnown)]
        public DateTime? registrDate { get; set; }

        [ProtoMember(4, Name = @"phone"), DefaultValue("")]
        public string Phone { get; set; } = "";

        [ProtoMember(5, Name = @"email"), DefaultValue("")]
        public string Email { get; set; } = "";

        [ProtoMember(6), DefaultValue("")]
        public string realNmae { get; set; } = "";

        [ProtoMember(7), DefaultValue("")]
        public string idCard { get; set; } = "";

        /// <summary>
        /// Getter-only list: deserialization appends into this existing instance.
        /// </summary>
        [ProtoMember(8)]
        public List<NCharacterInfo> nCharacterInfos { get; } = new List<NCharacterInfo>();

    }
}
