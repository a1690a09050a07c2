# Stand-in for the maker's more-games server: python3 stubs/moregames_server.py PORT
# Serves on 127.0.0.1 as an HTTP proxy would be reached (http_proxy=http://127.0.0.1:PORT), since
# the game's host name is fixed. gameapi.php answers the catalogue beside this file, one
# "name|package" a line, as "name|store link|icon link" entries each ended by '#'; an icon link
# answers a blank placeholder PNG.
import os, struct, sys, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

HOST = "http://moregames.example/GameDevelopment/MoreGameApi/"
CATALOGUE = os.path.join(os.path.dirname(os.path.abspath(__file__)), "moregames.txt")


def chunk(kind, data):
    return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))


def blank_png(size=64):
    rows = b"".join(b"\0" + b"\xff" * 3 * size for _ in range(size))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", size, size, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b""))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path = urlsplit(self.path).path
        if path.endswith("/gameapi.php"):
            with open(CATALOGUE) as f:
                games = [line.strip().split("|") for line in f if line.strip()]
            body = "".join(f"{name}|https://play.google.com/store/apps/details?id={package}|{HOST}icons/{package}.png#"
                            for name, package in games).encode()
            kind = "text/plain"
        elif path.endswith(".png"):
            body, kind = blank_png(), "image/png"
        else:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
