/*
 * Builds the mosaic scene in code: a camera, a controller object, and for each Mosaic enum value a
 * piece under the controller plus a slot under a separate board at the same world spot, so every
 * piece starts on its own slot.
 */
using System.Linq;
using Mosaic;
using UnityEngine;
using static Example.Scenes;

namespace Example
{
    // The mosaic mini-game: its controller with four square pieces, each to be turned upright and dragged home to its slot on the board.
    public static class MosaicScene
    {
        public static void Populate()
        {
            MainCamera(-10);
            GameObject controller = new GameObject("Mosaic");
            controller.AddComponent<MosaicController>();
            GameObject board = new GameObject("MosaicBoard");
            Vector2[] square = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
            foreach (Mosaic.Mosaic part in System.Enum.GetValues(typeof(Mosaic.Mosaic)).Cast<Mosaic.Mosaic>())
            {
                int index = (int)part;
                GameObject piece = new GameObject("Piece" + (index + 1));
                piece.transform.SetParent(controller.transform, false);
                // Two columns three units apart: parts with int values 0 to 3 land at (3, -1.5),
                // (6, -1.5), (3, 1.5) and (6, 1.5) in the controller's space.
                piece.transform.localPosition = new Vector2(index % 2 * 3 + 3, index / 2 * 3 - 1.5f);
                new GameObject("Slot" + (index + 1)).transform.SetParent(board.transform, false);
                // Copies the piece's world position, which is only final after the parenting
                // above.
                board.transform.GetChild(index).position = piece.transform.position;
                Add<PolygonCollider2D>(piece, ("m_Points", square));
                Add<SpriteRenderer>(piece, ("m_Material", Data<Material>()), ("m_Sprite", Sprite(part.ToString())));
                Add<MosaicPiece>(piece, ("partMosaic", part), ("colorOutLine", Color.white), ("colorDragged", new Color(1f, 0.9f, 0f, 1f)));
            }
        }
    }
}
