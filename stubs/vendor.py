#!/usr/bin/env python3
"""Stand-in for the vendor's web services and the clip art sites, which lie outside and can't be
had here. One small web server on 127.0.0.1 answers, from its own files in vendor/:

  /?S=RSS&P=News            the start page's news feed               vendor/news.xml
  /?S=Demos&P=...           the list of demo movies                  vendor/demos.xml
  /?S=Update&P=...          the update check: newest version and     vendor/update.txt
                            the address of its download
  /?S=Buy&P=...             the purchase page: it sells nothing,     vendor/buy.html
                            the program stays the free version
  /media/feed/rss/QUERY     OpenClipArt.org's search (RSS)           vendor/clipart.xml
  /ajax/services/search/images?q=QUERY&start=N&rsz=N
                            Google's image search (JSON)             vendor/clipart.xml
  /images?q=tbn:NAME        Google's thumbnails                      vendor/Files/NAME.png
  /Files/...                thumbnails, clip art, demo movies and downloads, vendor/Files/

The answers name the addresses of the services they stand for (www.vendor.example,
openclipart.org, encrypted-tbn0.gstatic.com ...); the program reaches them all here through its
settings "Address <host>" = http://127.0.0.1:PORT.

    python3 stubs/vendor.py PORT
"""
import json
import os
import sys
import xml.etree.ElementTree as ET
from http.server import HTTPServer, BaseHTTPRequestHandler
from urllib.parse import urlsplit, parse_qs, unquote
from xml.sax.saxutils import escape, quoteattr

HERE = os.path.join(os.path.dirname(os.path.abspath(__file__)), "vendor")
TYPES = {".xml": "application/rss+xml", ".html": "text/html", ".png": "image/png", ".txt": "text/plain"}


def read(name):
    with open(os.path.join(HERE, name), "rb") as f:
        return f.read()


def find_clipart(query):
    """The catalogue's pictures whose title or tags hold every word of the query."""
    words = query.lower().split()
    found = []
    for item in ET.parse(os.path.join(HERE, "clipart.xml")).getroot():
        text = (item.get("title") + " " + item.get("tags")).lower()
        if all(w in text for w in words):
            found.append(item)
    return found


def clipart_rss(items):
    rows = "".join(
        "<item><title>%s</title><dc:creator>%s</dc:creator><description>%s</description>"
        "<media:thumbnail url=%s/><enclosure url=%s type=\"image/png\"/></item>" % (
            escape(i.get("title")), escape(i.get("creator")), escape(i.get("description")),
            quoteattr("http://openclipart.org/Files/%s.png" % i.get("name")),
            quoteattr("http://openclipart.org/Files/%s.png" % i.get("name")))
        for i in items)
    return ('<?xml version="1.0" encoding="utf-8"?><rss version="2.0" xmlns:media="http://search.yahoo.com/mrss/"'
            ' xmlns:dc="http://purl.org/dc/elements/1.1/"><channel><title>Clip art</title>%s</channel></rss>' % rows).encode()


def clipart_json(items):
    return json.dumps({"responseData": {"results": [{
        "url": "http://openclipart.org/Files/%s.png" % i.get("name"),
        "titleNoFormatting": i.get("title"),
        "tbUrl": "http://t0.gstatic.com/images?q=tbn:%s" % i.get("name"),
        "width": i.get("width"), "height": i.get("height"),
        "originalContextUrl": "http://openclipart.org/detail/%s" % i.get("name")} for i in items]},
        "responseStatus": 200}).encode()


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        path = unquote(url.path)
        try:
            if path == "/" and q.get("S") == "RSS" and q.get("P") == "News":
                self.answer(read("news.xml"), ".xml")
            elif path == "/" and q.get("S") == "Demos":
                self.answer(read("demos.xml"), ".xml")
            elif path == "/" and q.get("S") == "Update":
                lines = [l for l in read("update.txt").decode().splitlines() if l and not l.startswith("#")]
                self.answer("\n".join(lines).encode(), ".txt")
            elif path == "/" and q.get("S") == "Buy":
                self.answer(read("buy.html"), ".html")
            elif path.startswith("/media/feed/rss/"):
                page = int(q.get("page", "1"))
                self.answer(clipart_rss(find_clipart(path[16:])[(page - 1) * 8:page * 8]), ".xml")
            elif path == "/ajax/services/search/images":
                start, size = int(q.get("start", "0")), int(q.get("rsz", "8"))
                self.answer(clipart_json(find_clipart(q.get("q", ""))[start:start + size]), ".txt")
            elif path == "/images" and q.get("q", "").startswith("tbn:"):
                self.answer(read(os.path.join("Files", os.path.basename(q["q"][4:]) + ".png")), ".png")
            elif path.startswith("/Files/"):
                self.answer(read(os.path.join("Files", os.path.basename(path))), os.path.splitext(path)[1])
            else:
                self.send_error(404)
        except FileNotFoundError:
            self.send_error(404)

    def answer(self, data, kind):
        self.send_response(200)
        self.send_header("Content-Type", TYPES.get(kind, "application/octet-stream"))
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
