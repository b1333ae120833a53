using UnityEngine;

//------------------------------------------------------------------------------
// Post : a request to the game server, the address of its .php and its form
//------------------------------------------------------------------------------
public class Post
{
    private string m_url;
    private WWWForm m_form = new WWWForm();

    public Post(string url)
    {
        m_url = url;
    }

    public string url
    {
        get { return m_url; }
    }

    public WWWForm form
    {
        get { return m_form; }
    }

    public void AddField(string name, int value)
    {
        m_form.AddField(name, value);
    }

    public void AddField(string name, string value)
    {
        m_form.AddField(name, value);
    }
}
