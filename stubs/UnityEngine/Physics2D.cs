// Stand-in for Unity's BoxCollider2D: holds its size and offset, no physics.
namespace UnityEngine
{
    public class BoxCollider2D : Behaviour
    {
        [SerializeField] Vector2 _size = new Vector2(1f, 1f), _offset;
        public Vector2 size { get => _size; set => _size = value; }
        public Vector2 offset { get => _offset; set => _offset = value; }
    }
}
