using System;
using UnityEngine;

namespace CLRSharp.ExternBind
{
    /// <summary>
    /// Script-facing wrapper around a Texture2D, in the form ElnoTor/zpTest/TestScript writes: every
    /// public instance method and property forwards to the wrapped instance _this.
    /// </summary>
    public class Texture2DBind: BindClass<UnityEngine.Texture2D> {
public Boolean Resize(System.Int32 w,System.Int32 h){return _this.Resize(w,h);}
public Boolean Resize(System.Int32 w,System.Int32 h,UnityEngine.TextureFormat f,System.Boolean mip){return _this.Resize(w,h,f,mip);}
public Color GetPixel(System.Int32 x,System.Int32 y){return _this.GetPixel(x,y);}
public Color GetPixelBilinear(System.Single u,System.Single v){return _this.GetPixelBilinear(u,v);}
public void SetPixel(System.Int32 x,System.Int32 y,UnityEngine.Color c){ _this.SetPixel(x,y,c);}
public Color[] GetPixels(){return _this.GetPixels();}
public Color[] GetPixels(System.Int32 x,System.Int32 y,System.Int32 w,System.Int32 h){return _this.GetPixels(x,y,w,h);}
public void SetPixels(UnityEngine.Color[] c){ _this.SetPixels(c);}
public void SetPixels(System.Int32 x,System.Int32 y,System.Int32 w,System.Int32 h,UnityEngine.Color[] c){ _this.SetPixels(x,y,w,h,c);}
public Color32[] GetPixels32(){return _this.GetPixels32();}
public void SetPixels32(UnityEngine.Color32[] c){ _this.SetPixels32(c);}
public void Apply(){ _this.Apply();}
public void Apply(System.Boolean updateMipmaps){ _this.Apply(updateMipmaps);}
public void Apply(System.Boolean updateMipmaps,System.Boolean makeNoLongerReadable){ _this.Apply(updateMipmaps,makeNoLongerReadable);}
public Byte[] GetRawTextureData(){return _this.GetRawTextureData();}
public void LoadRawTextureData(System.Byte[] b){ _this.LoadRawTextureData(b);}
public Boolean LoadImage(System.Byte[] data){return _this.LoadImage(data);}
public Boolean LoadImage(System.Byte[] data,System.Boolean markNonReadable){return _this.LoadImage(data,markNonReadable);}
public Byte[] EncodeToPNG(){return _this.EncodeToPNG();}
public Byte[] EncodeToJPG(){return _this.EncodeToJPG();}
public Byte[] EncodeToJPG(System.Int32 q){return _this.EncodeToJPG(q);}
public IntPtr GetNativeTexturePtr(){return _this.GetNativeTexturePtr();}
public Int32 GetInstanceID(){return _this.GetInstanceID();}
public Int32 GetHashCode(){return _this.GetHashCode();}
public Boolean Equals(System.Object o){return _this.Equals(o);}
public String ToString(){return _this.ToString();}
public Type GetType(){return _this.GetType();}
public UnityEngine.TextureFormat format{get {return _this.format;}}
public System.Int32 width{get {return _this.width;}set {_this.width = value;}}
public System.Int32 height{get {return _this.height;}set {_this.height = value;}}
public UnityEngine.FilterMode filterMode{get {return _this.filterMode;}set {_this.filterMode = value;}}
public UnityEngine.TextureWrapMode wrapMode{get {return _this.wrapMode;}set {_this.wrapMode = value;}}
public System.Int32 anisoLevel{get {return _this.anisoLevel;}set {_this.anisoLevel = value;}}
public System.String name{get {return _this.name;}set {_this.name = value;}}
public UnityEngine.HideFlags hideFlags{get {return _this.hideFlags;}set {_this.hideFlags = value;}}
}
}
