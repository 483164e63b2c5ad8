/// <summary>
/// The file at texturePath has to exist when Share runs, since it is attached as is.
/// </summary>
public class ShareUtility {
    public ShareUtility(){
    }

    public static void ShareTexture(string subject, string bodyText, string title,string texturePath) {
        new NativeShare().SetSubject(subject).SetText(bodyText).SetTitle(title).AddFile(texturePath).Share();
    }
}
