#!/usr/bin/env python3
# Stand-in for the promotion server the game asks for its promotion config. The game reaches it as its HTTP proxy
# (HTTP_PROXY=http://127.0.0.1:PORT), so requests carry absolute URLs. Usage: python3 server.py PORT
import json
import struct
import sys
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit


def png(width, height):
    """A blank white RGB image as PNG bytes."""
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    rows = b"".join(b"\x00" + b"\xff" * 3 * width for _ in range(height))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b""))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path.endswith("promotion.php"):
            bundle_id = parse_qs(url.query).get("bundleId", [""])[0]
            body = json.dumps({"bundleId": bundle_id, "LinkUrl": "http://promotion.example/link",
                               "ImageUrl": "http://promotion.example/promotion.png"}).encode()
            self.answer(200, "application/json", body)
        elif url.path.endswith("promotion.png"):
            self.answer(200, "image/png", png(4, 4))
        else:
            self.answer(404, "text/plain", b"not found")

    def answer(self, status, kind, body):
        print("[promotion] %d %s" % (status, self.path), flush=True)
        self.send_response(status)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
